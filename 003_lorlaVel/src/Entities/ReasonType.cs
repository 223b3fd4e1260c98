/*
 * Lists reasons for inventory, discount, cancellation, reminder and loyalty adjustments;
 * OriginalName ties each member to its prefixed protobuf enum name, which the Google.Protobuf JSON
 * formatter writes and reads.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum ReasonType
    {
        /// <summary>
        /// Undefined is zero, so default(ReasonType) and any unset field read as Undefined.
        /// </summary>
        [OriginalName("ReasonType_Undefined")] Undefined = 0,
        [OriginalName("ReasonType_ReturnToMainInventory")] ReturnToMainInventory = 1,
        [OriginalName("ReasonType_ReturnToOfflineInventory")] ReturnToOfflineInventory = 2,
        [OriginalName("ReasonType_ManualInventoryAdjustment")] ManualInventoryAdjustment = 3,
        [OriginalName("ReasonType_OfflineInventoryAdjustment")] OfflineInventoryAdjustment = 4,
        [OriginalName("ReasonType_CustomerDiscount")] CustomerDiscount = 5,
        [OriginalName("ReasonType_AccountAdjustment")] AccountAdjustment = 6,
        [OriginalName("ReasonType_CustomerCancel")] CustomerCancel = 7,
        [OriginalName("ReasonType_CustomerReminder")] CustomerReminder = 8,
        [OriginalName("ReasonType_CouponDiscount")] CouponDiscount = 9,
        [OriginalName("ReasonType_LoyaltyAdjustment")] LoyaltyAdjustment = 10
    }
}
