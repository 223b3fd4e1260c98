/*
 * Decides whether a customer record carries at least one identifier that could be used to look the
 * customer up.
 */
using lorlaVel.Extensions;
using Newtonsoft.Json;

namespace lorlaVel.Entities.Customers
{
    public static class CustomerResolutionExtensions
    {
        /// <summary>
        /// Returns true at the first filled identifier, checked in this order: Uid, external id or
        /// code, then emails, phones, card or device values, then the coupon serial. A string
        /// counts only when it is not null or whitespace, so a record whose only value is Phone1 =
        /// "  " is not resolvable. A null customer returns false.
        /// </summary>
        public static bool IsResolvable(this ICustomerResolutionIds customer)
        {
            if (customer == null)
                return false;

            // --- Direct identifiers ---
            if (customer.Uid.IsNotEmpty() || customer.ExternalId.IsNotNullOrWhiteSpace() || customer.Code.IsNotNullOrWhiteSpace())
                return true;

            // --- Email ---
            if (customer.EmailAddress.IsNotNullOrWhiteSpace() || customer.EmailAddress2.IsNotNullOrWhiteSpace())
                return true;

            // --- Phone ---
            if (customer.MobilePhone.IsNotNullOrWhiteSpace() || customer.Phone1.IsNotNullOrWhiteSpace() || customer.Phone2.IsNotNullOrWhiteSpace())
                return true;

            // --- Card / Device ---
            if (customer.LoyaltyCardNumber.IsNotNullOrWhiteSpace() || customer.MobileDeviceId.IsNotNullOrWhiteSpace() || customer.RegisteredCard.IsNotNullOrWhiteSpace())
                return true;

            // --- Coupon / Behavioral ---
            if (customer.CouponSerialNumber.IsNotNullOrWhiteSpace())
                return true;

            return false;
        }
    }
}
