/*
 * Save request wrapping the Customer whose fields are to be stored.
 */
namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class SaveCustomerCommand
    {
        public Customer Customer { get; set; }
    }
}
