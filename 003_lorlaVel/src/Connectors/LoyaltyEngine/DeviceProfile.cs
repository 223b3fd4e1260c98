using System.Collections.Generic;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// How this register is set up: its POS snippets, the product that carries order discounts
    /// and its lists (such as "ExcludedItems").
    /// </summary>
    public class DeviceProfile
    {
        public POSSnippetSettings POSSnippetSettings { get; set; }
        public string OrderDiscountAllocationCode { get; set; }
        public Dictionary<string, CapabilityOrderedList> CapabilityOrderedLists { get; set; }
    }
}
