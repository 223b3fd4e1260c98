/*
 * One discount detail: an amount, and whether it was applied externally.
 */
namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class CartLineDiscount
    {
        public decimal Amount { get; set; }
        public bool ExternallyApplied { get; set; }
    }
}
