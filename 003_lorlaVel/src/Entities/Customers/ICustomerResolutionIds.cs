/*
 * Adds to the lookup entity the values held for a customer: loyalty card, two emails, three
 * phones, registered card, mobile device id and coupon serial.
 */
namespace lorlaVel.Entities.Customers
{
    public interface ICustomerResolutionIds : ILookupEntity
    {
        string LoyaltyCardNumber { get; set; }

        string EmailAddress { get; set; }

        string EmailAddress2 { get; set; }

        string MobilePhone { get; set; }

        string Phone1 { get; set; }

        string Phone2 { get; set; }

        string RegisteredCard { get; set; }

        string MobileDeviceId { get; set; }

        string CouponSerialNumber { get; set; }
    }
}
