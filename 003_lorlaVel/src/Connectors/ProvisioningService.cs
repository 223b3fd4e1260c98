/*
 * Sends provisioning requests to a provisioning service through one RestClient. Each Create method
 * posts one kind of command to its own session endpoint and reads the reply as a ProvisionSession.
 * GetProvisionSessionAsync fetches an existing session by its key. All calls take an optional
 * cancellation token and use ConfigureAwait(false), so their continuations do not resume on the
 * caller's synchronization context.
 */
using lorlaVel.Commands;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System;
using System.Threading;

namespace lorlaVel.Connectors
{
    public class ProvisioningService
    {
        private RestClient _client = null;

        /// <summary> 
        /// httpClient: The http client to use
        /// domainServiceUrl: Defaults to the production domain service url
        /// </summary>
        public ProvisioningService(HttpClient httpClient, string domainServiceUrl = null)
        {
            // Only null falls back to the built-in default; an empty string is passed through
            // unchanged.
            _client = new RestClient(httpClient, domainServiceUrl ?? "https://provisioning.example");
        }

        public async Task<ProvisionSession> CreateProvisionApplicationSessionAsync(ProvisionApplicationSessionCommand provisionCommand, CancellationToken? token = null)
        {
            var request = new RestRequest<ProvisionApplicationSessionCommand>("api/v4/ServiceProvisioning/Sessions/Applications", provisionCommand);
            return await _client.PostAsync<ProvisionApplicationSessionCommand, ProvisionSession>(request, token).ConfigureAwait(false);
        }

        /// <summary>
        /// ProvisionApplicationSessionCommand derives from this command type, but it goes to the
        /// applications endpoint through the method above.
        /// </summary>
        public async Task<ProvisionSession> CreateProvisionDeviceSessionAsync(ProvisionDeviceSessionCommand provisionDeviceCommand, CancellationToken? token = null)
        {
            var request = new RestRequest<ProvisionDeviceSessionCommand>("api/v4/ServiceProvisioning/Sessions/Devices", provisionDeviceCommand);
            return await _client.PostAsync<ProvisionDeviceSessionCommand, ProvisionSession>(request, token).ConfigureAwait(false);
        }

        public async Task<ProvisionSession> CreateProvisionServiceProviderSessionAsync(ProvisionServiceProviderSessionCommand provisionCommand, CancellationToken? token = null)
        {
            var request = new RestRequest<ProvisionServiceProviderSessionCommand>("api/v4/ServiceProvisioning/Sessions/ServiceProviders", provisionCommand);
            return await _client.PostAsync<ProvisionServiceProviderSessionCommand, ProvisionSession>(request, token).ConfigureAwait(false);
        }

        public async Task<ProvisionSession> CreateProvisionPluginSessionAsync(ProvisionPluginSessionCommand provisionCommand, CancellationToken? token = null)
        {
            var request = new RestRequest<ProvisionPluginSessionCommand>("api/v4/ServiceProvisioning/Sessions/Plugins", provisionCommand);
            return await _client.PostAsync<ProvisionPluginSessionCommand, ProvisionSession>(request, token).ConfigureAwait(false);
        }

        /// <summary>
        /// The key is appended as the final path segment with no other parameters, and the reply
        /// uses the same ProvisionSession model as the create calls.
        /// </summary>
        public async Task<ProvisionSession> GetProvisionSessionAsync(string provisionKey, CancellationToken? token = null)
        {
            var request = new RestRequest("api/v4/ServiceProvisioning/Sessions/" + provisionKey);
            return await _client.GetAsync<ProvisionSession>(request, token).ConfigureAwait(false);
        }
    }
}
