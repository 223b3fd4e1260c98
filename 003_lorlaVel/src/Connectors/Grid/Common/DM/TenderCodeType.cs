/*
 * Enumerates the two tender kinds with fixed numbers: LoyaltyCoupon 0, GiftCard 1.
 */
namespace lorlaVel.Connectors.Grid.Common.DM
{
    public enum TenderCodeType
    {
        LoyaltyCoupon = 0,
        GiftCard = 1
    }
}
