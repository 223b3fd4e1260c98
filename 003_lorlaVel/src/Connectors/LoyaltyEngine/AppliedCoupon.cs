namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// A coupon the engine applied to the cart.
    /// </summary>
    public class AppliedCoupon
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
