namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// Where a line's price came from; a manual fixed price is not discounted by the engine.
    /// </summary>
    public enum PriceSource
    {
        None = 0,
        ManualFixedPrice = 1,
        PriceLevelB = 2,
        PriceLevelC = 3,
        PriceLevelS = 4
    }
}
