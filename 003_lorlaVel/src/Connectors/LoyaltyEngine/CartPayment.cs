/*
 * One payment sent at commit: the tender code, the amount, and the transaction code.
 */
namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class CartPayment
    {
        public string TenderCode { get; set; }
        public decimal Amount { get; set; }
        public string TransactionCode { get; set; }
    }
}
