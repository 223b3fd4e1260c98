/*
 * A single code string, one entry of a capability ordered list.
 */
namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class CapabilityOrderedListField
    {
        public string Code { get; set; }
    }
}
