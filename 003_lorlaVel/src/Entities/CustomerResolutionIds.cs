/*
 * Holds alternative identifiers for one customer as settable properties, each optional: Uid is a
 * nullable Guid and the rest are strings that may stay null.
 */
using System;

namespace lorlaVel.Entities
{
    public class CustomerResolutionIds
    {
        public Guid? Uid { get; set; }
        public string ExternalId { get; set; }
        public string Code { get; set; }
        public string LoyaltyCardNumber { get; set; }
        public string EmailAddress { get; set; }
        public string MobilePhone { get; set; }
        public string RegisterdCard { get; set; }
        public string MobileDeviceId { get; set; }
    }
}
