using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace lorlaVel.Connectors
{
    /// <summary>
    /// The domain service: tells each login domain where its lorlaVel services live.
    /// </summary>
    public static class lorlaVelService
    {
        private const string DefaultDomainServiceUrl = "https://domain.connector.example";

        /// <summary>
        /// Adds the trailing slash that keeps the last path segment when RestClient resolves a
        /// relative resource against the URL.
        /// </summary>
        public static Uri GetBaseServiceUri(string serviceUrl)
        {
            return new Uri(serviceUrl.EndsWith("/") ? serviceUrl : serviceUrl + "/");
        }

        /// <summary>
        /// serviceDomainUrl: defaults to the production domain service url
        /// </summary>
        public static async Task<ServiceUrls> GetServiceUrlsAsync(HttpClient httpClient, string loginDomain, string serviceDomainUrl = null)
        {
            var client = new RestClient(httpClient, GetBaseServiceUri(string.IsNullOrWhiteSpace(serviceDomainUrl) ? DefaultDomainServiceUrl : serviceDomainUrl));
            var request = new RestRequest("api/v4/ServiceUrls/" + Uri.EscapeDataString(loginDomain));
            return await client.GetAsync<ServiceUrls>(request).ConfigureAwait(false);
        }
    }
}
