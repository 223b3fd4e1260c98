/*
 * A price level, given by a code and a display name.
 */
namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class PriceLevel
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
