using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using System.Threading;
using Google.Protobuf;
using Newtonsoft.Json;
using lorlaVel.Entities;
using lorlaVel.Entities.Protos;
using lorlaVel.Utilities;
using ServiceUrlsProto = lorlaVel.Entities.Protos.ServiceUrls;

namespace lorlaVel.Connectors
{
    /// <summary>
    /// Per-tenant service address directory, with a lazily built protobuf copy.
    /// </summary>
    public class ServiceUrls : IEntity
    {
        private volatile ServiceUrlsProto _proto;
        /// <summary>
        /// Starts at 1 so the first Proto read builds a snapshot.
        /// </summary>
        private int _protoDirty = 1;

        public Guid Uid { get; set; }

        public string LoginDomain { get; set; }

        public string DirectorUrl { get; set; }
        public string POSSnippetsUrl { get; set; }
        public string WebSnippetsUrl { get; set; }
        public string MyRewardsUrl { get; set; }
        [Obsolete] public string MyMobileLoyaltyUrl => MyRewardsUrl;
        public string GridApiUrl { get; set; }
        public string LoyaltyEngineApiUrl { get; set; }
        public string EngagementEngineApiUrl { get; set; }
        public string OrderEngineApiUrl { get; set; }
        public string ServiceProviderGatewayApiUrl { get; set; }
        public string WebSnippetsApiUrl { get; set; }
        public string PaymentApiUrl { get; set; }
        public string LoggingApiUrl { get; set; }
        public string DirectorApiUrl { get; set; }
        public string VsfApiUrl { get; set; }

        [Newtonsoft.Json.JsonIgnore]
        [System.Text.Json.Serialization.JsonIgnore]
        public ServiceUrlsProto Proto
        {
            get
            {
                // Returns the cached snapshot only when it is clean and present. Otherwise a new
                // one is built. Concurrent readers may each build one, and the last write wins.
                if (Interlocked.CompareExchange(ref _protoDirty, 0, 0) == 0 && _proto != null)
                {
                    return _proto;
                }

                var snapshot = BuildProtoSnapshot();
                Volatile.Write(ref _proto, snapshot);
                // The flag is cleared after the snapshot is published. A MarkProtoDirty call
                // between the build and this line is lost.
                Interlocked.Exchange(ref _protoDirty, 0);
                return snapshot;
            }
        }

        private void MarkProtoDirty()
        {
            Interlocked.Exchange(ref _protoDirty, 1);
        }

        /// <summary>
        /// Protobuf string fields reject null, so null URLs map to empty strings.
        /// </summary>
        private ServiceUrlsProto BuildProtoSnapshot()
        {
            return new ServiceUrlsProto
            {
                Uid = ProtoMapUtils.GuidToBytes(Uid),
                LoginDomain = LoginDomain ?? "",
                DirectorUrl = DirectorUrl ?? "",
                PosSnippetsUrl = POSSnippetsUrl ?? "",
                WebSnippetsUrl = WebSnippetsUrl ?? "",
                MyRewardsUrl = MyRewardsUrl ?? "",
                GridApiUrl = GridApiUrl ?? "",
                LoyaltyEngineApiUrl = LoyaltyEngineApiUrl ?? "",
                EngagementEngineApiUrl = EngagementEngineApiUrl ?? "",
                OrderEngineApiUrl = OrderEngineApiUrl ?? "",
                ServiceProviderGatewayApiUrl = ServiceProviderGatewayApiUrl ?? "",
                WebSnippetsApiUrl = WebSnippetsApiUrl ?? "",
                PaymentApiUrl = PaymentApiUrl ?? "",
                LoggingApiUrl = LoggingApiUrl ?? "",
                DirectorApiUrl = DirectorApiUrl ?? "",
                VsfApiUrl = VsfApiUrl ?? ""
            };
        }

        /// <summary>
        /// Only these service types are mapped. Any other value throws lorlaVelException.
        /// </summary>
        public string GetServiceUrl(ServiceType serviceType)
        {
            switch (serviceType)
            {
                case ServiceType.Director:
                    return DirectorApiUrl;
                case ServiceType.LoyaltyEngine:
                    return LoyaltyEngineApiUrl;
                case ServiceType.EngagementEngine:
                    return EngagementEngineApiUrl;
                case ServiceType.Grid:
                    return GridApiUrl;
                case ServiceType.PosSnippets:
                    return POSSnippetsUrl;
                case ServiceType.MyMobileLoyalty:
                    // Goes through the obsolete alias, which returns MyRewardsUrl.
                    return MyMobileLoyaltyUrl;
                case ServiceType.OrderEngine:
                    return OrderEngineApiUrl;
                case ServiceType.WebSnippets:
                    return WebSnippetsApiUrl;
                case ServiceType.ServiceProviderGateway:
                    return ServiceProviderGatewayApiUrl;
                case ServiceType.Vsf:
                    return VsfApiUrl;
                default:
                    throw new lorlaVelException("Get Url service type '{0}' not supported by this function.", serviceType);
            }
        }
    }
}
