namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// A price rule the engine applied to the cart.
    /// </summary>
    public class AppliedPrice
    {
        public string Name { get; set; }
    }
}
