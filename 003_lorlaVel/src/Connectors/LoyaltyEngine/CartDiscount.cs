using System;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// A discount rule the engine applied to the cart.
    /// </summary>
    public class CartDiscount
    {
        public Guid RuleUid { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public CartDiscountType Type { get; set; }
    }
}
