/*
 * Name, title, company and address of a party, held as plain data with no behavior.
 */
namespace lorlaVel.Entities.Customers
{
    public class PartySummary : IPartySummary
    {
        public PartySummary() { }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string CompanyName { get; set; }
        public Address Address { get; set; }
    }
}
