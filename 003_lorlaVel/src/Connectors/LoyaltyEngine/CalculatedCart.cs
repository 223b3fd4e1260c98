namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// The cart as the engine priced it, and what the sale earned and used.
    /// </summary>
    public class CalculatedCart
    {
        public Cart Cart { get; set; }
        public TransactionLoyaltySummary LoyaltySummary { get; set; }
    }
}
