using System.Collections.Generic;
using lorlaVel.Entities;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// What the sale earned and used, the rules, coupons and prices behind it, and the alerts
    /// for the cashier.
    /// </summary>
    public class TransactionLoyaltySummary
    {
        public decimal LoyaltyPointsAccrued { get; set; }
        public decimal LoyaltyCurrencyAccrued { get; set; }
        public decimal LoyaltyPointsUsed { get; set; }
        public List<CartDiscount> AppliedDiscounts { get; set; }
        public List<AppliedCoupon> AppliedCoupons { get; set; }
        public List<AppliedPrice> AppliedPrices { get; set; }
        public List<Rule> RuleExclusions { get; set; }
        public List<Alert> Alerts { get; set; }
    }
}
