/*
 * Holds one login domain's service addresses as settable strings, identified by Uid through
 * IEntity. GetServiceUrl maps a ServiceType to one of them: Director reads DirectorApiUrl,
 * WebSnippets reads WebSnippetsApiUrl, and PosSnippets reads POSSnippetsUrl. DirectorUrl,
 * WebSnippetsUrl, PaymentApiUrl and LoggingApiUrl are reached by no case there.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;
using Newtonsoft.Json;
using lorlaVel.Entities;
using lorlaVel.Utilities;

namespace lorlaVel.Connectors
{
    /// <summary>
    /// Per-tenant service address directory.
    /// </summary>
    public class ServiceUrls : IEntity
    {
        public Guid Uid { get; set; }

        public string LoginDomain { get; set; }

        public string DirectorUrl { get; set; }
        public string POSSnippetsUrl { get; set; }
        public string WebSnippetsUrl { get; set; }
        public string MyRewardsUrl { get; set; }
        /// <summary>
        /// A getter-only alias with no setter, so it always returns MyRewardsUrl and cannot be set
        /// on its own.
        /// </summary>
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
                    // This case goes through the obsolete alias, so it returns MyRewardsUrl.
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
                    // An unmapped value, including a cast integer outside the enum, ends here with
                    // the service type passed as the format argument.
                    throw new lorlaVelException("Get Url service type '{0}' not supported by this function.", serviceType);
            }
        }
    }
}
