using System.Net.Http;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// Client of the loyalty engine: the device, its carts and customers. Every request carries
    /// the access key in its path.
    /// </summary>
    public class LoyaltyService
    {
        /// <summary>
        /// httpClient: The http client to use; the caller owns it
        /// loyaltyEngineApiUrl: The loyalty engine url of the login domain's service urls
        /// accessKey: The access key the key dispenser gave this device
        /// </summary>
        public LoyaltyService(HttpClient httpClient, string loyaltyEngineApiUrl, string accessKey)
        {
            var client = new RestClient(httpClient, lorlaVelService.GetBaseServiceUri(loyaltyEngineApiUrl));
            var root = "api/v4/" + System.Uri.EscapeDataString(accessKey ?? "") + "/";
            SystemResource = new SystemResource(client, root);
            CartResource = new CartResource(client, root);
            CustomerResource = new CustomerResource(client, root);
        }

        public SystemResource SystemResource { get; private set; }
        public CartResource CartResource { get; private set; }
        public CustomerResource CustomerResource { get; private set; }
    }
}
