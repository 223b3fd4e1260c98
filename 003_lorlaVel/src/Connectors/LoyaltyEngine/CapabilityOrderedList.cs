using System.Collections.Generic;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// A list the device is configured with, such as the items excluded from discounts.
    /// </summary>
    public class CapabilityOrderedList
    {
        public List<CapabilityOrderedListField> Fields { get; set; }
    }
}
