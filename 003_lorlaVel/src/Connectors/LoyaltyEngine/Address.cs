/*
 * A postal address made of six free-text string fields, from two street lines through the country;
 * nothing here validates them.
 */
namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class Address
    {
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }
}
