/*
 * Holds a customer's identifying and contact fields and exposes them as a protobuf message. The
 * message is built on the first read of Proto and reused afterwards. The cache state is shared
 * through _proto and the _protoDirty flag, which the getter reads and clears atomically.
 */
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.WellKnownTypes;
using System;
using System.Text.Json.Serialization;
using System.Threading;
using lorlaVel.Entities.Customers.Protos;
using lorlaVel.Utilities;

namespace lorlaVel.Entities.Customers
{
    public class CustomerSummary : ExpandableEntity, ICustomerSummary, ICustomerResolutionIds, ILookupEntity, IEntity, IPhoneNumbers, IbLoyalEntityExternal
    {
        /// <summary>
        /// Last built snapshot. It is volatile so a reader on another thread sees the fully built
        /// message once the reference is published.
        /// </summary>
        private volatile Protos.CustomerSummary _proto;
        /// <summary>
        /// Starts at 1 so the first read of Proto always builds a snapshot; 0 means the cached
        /// snapshot may be returned.
        /// </summary>
        private int _protoDirty = 1;

        public Guid Uid { get; set; }
        public string ExternalId { get; set; }
        public string Code { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string LoyaltyCardNumber { get; set; }
        public string EmailAddress { get; set; }
        public string EmailAddress2 { get; set; }
        public string MobilePhone { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string FaxNumber { get; set; }
        public string RegisteredCard { get; set; }
        public string MobileDeviceId { get; set; }
        public string CouponSerialNumber { get; set; }

        /// <summary>
        /// Ignored by both System.Text.Json and Newtonsoft, so the message is not serialized
        /// alongside the plain properties.
        /// </summary>
        [JsonIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public Protos.CustomerSummary Proto
        {
            get
            {
                // CompareExchange with equal values acts as an atomic read of the flag. Two
                // threads can both miss the cache and build; each returns its own equivalent
                // snapshot, and the later write stays cached.
                if (Interlocked.CompareExchange(ref _protoDirty, 0, 0) == 0 && _proto != null)
                    return _proto;

                var snapshot = BuildProtoSnapshot();
                // Publishes the snapshot before clearing the flag, so a reader that sees 0 also
                // finds a non-null _proto.
                Volatile.Write(ref _proto, snapshot);
                Interlocked.Exchange(ref _protoDirty, 0);
                return snapshot;
            }
        }

        private Protos.CustomerSummary BuildProtoSnapshot()
        {
            // Null strings become empty because protobuf string fields reject null.
            // CouponSerialNumber has no field in the message and is not carried. Base-class data
            // goes into Expandable through ProtoMapUtils.
            return new Protos.CustomerSummary
            {
                Uid = ProtoMapUtils.GuidToBytes(Uid),
                ExternalId = ExternalId ?? "",
                Code = Code ?? "",
                FirstName = FirstName ?? "",
                LastName = LastName ?? "",
                CompanyName = CompanyName ?? "",
                LoyaltyCardNumber = LoyaltyCardNumber ?? "",
                EmailAddress = EmailAddress ?? "",
                EmailAddress2 = EmailAddress2 ?? "",
                MobilePhone = MobilePhone ?? "",
                Phone1 = Phone1 ?? "",
                Phone2 = Phone2 ?? "",
                FaxNumber = FaxNumber ?? "",
                MobileDeviceId = MobileDeviceId ?? "",
                RegisteredCard = RegisteredCard ?? "",
                Expandable = ProtoMapUtils.MapExpandableBaseToDto(this)
            };
        }
    }
}
