using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using lorlaVel.Utilities;
using lorlaVel.Access;

namespace lorlaVel.Connectors
{
    /// <summary>
    /// Key Dispenser is used to request an access key and optionally require an api key to validate that lorlaVel generated the Connector Key. This key is required for any service calls.
    /// </summary>
    public class KeyDispenser
    {
        /// <summary>
        /// Set once in the constructor. Every access-key request goes through this client, and the
        /// grid service URL is fixed when it is built.
        /// </summary>
        private RestClient _client = null;
        /// <summary>
        /// Copied into every AccessKeyRequest. A null value is sent as it is, with no check here.
        /// </summary>
        private string _loginDomain = null;

        /// <summary>
        /// Construct a Key Dispenser
        /// </summary>
        /// <param name="httpClient">HttpClient used to make REST calls</param>
        /// <param name="loginDomain">Specific to a lorlaVel account.  Required when hitting the global access endpoint</param>
        /// <param name="gridServiceUrl">Optional.  Used in the event that a specific url should be used over the default cloud url</param>
        public KeyDispenser(HttpClient httpClient, string loginDomain, string gridServiceUrl)
        {
            _loginDomain = loginDomain;
            // The caller owns the HttpClient that is passed in. This class never disposes it.
            _client = new RestClient(httpClient, gridServiceUrl);
        }

        /// <summary>
        ///  Request an access key to access data within lorlaVel.  This operation is async.
        /// </summary>
        /// <param name="connectorKey"></param>
        /// <param name="apiKey">Optional. Used to verify that the access key request was issued by lorlaVel</param>
        /// <returns></returns>
        public async Task<string> GetAccessKeyAsync(string connectorKey, string apiKey)
        {
            // The path starts with a slash, while the other services here use relative paths. How
            // that joins with the base URL depends on RestClient.
            var request = new RestRequest<AccessKeyRequest>("/api/v4/KeyDispenser", new AccessKeyRequest()
            {
                ApiKey = apiKey,
                ConnectorKey = connectorKey,
                LoginDomain = _loginDomain
            });

            // The service returns the access key as a plain string body. Errors from the POST
            // reach the caller unchanged.
            return await _client.PostAsync<AccessKeyRequest, string>(request);
        }

        /// <summary>
        ///  Request an access key to access data within lorlaVel.  This operation is sync.
        /// </summary>
        /// <param name="connectorKey"></param>
        /// <param name="apiKey">Optional. Used to verify that the access key request was issued by lorlaVel</param>
        /// <returns></returns>
        public string GetAccessKey(string connectorKey, string apiKey)
        {
            // Blocks the calling thread until the async request completes. Keep the async version
            // as the only place where the request is built.
            return AsyncHelper.RunSync(() => GetAccessKeyAsync(connectorKey, apiKey));
        }
    }
}
