namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// Whether a discount is taken off a line or off the whole order.
    /// </summary>
    public enum CartDiscountType
    {
        Line = 0,
        Order = 1
    }
}
