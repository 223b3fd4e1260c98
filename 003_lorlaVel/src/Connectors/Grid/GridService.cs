using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace lorlaVel.Connectors.Grid
{
    /// <summary>
    /// Client of the grid: what the access key stands for, and the company's set-up. Every
    /// request carries the access key in its path.
    /// </summary>
    public class GridService
    {
        private readonly RestClient _client;
        private readonly string _root;

        /// <summary>
        /// httpClient: The http client to use; the caller owns it
        /// gridApiUrl: The grid url of the login domain's service urls
        /// accessKey: The access key the key dispenser gave this connector
        /// </summary>
        public GridService(HttpClient httpClient, string gridApiUrl, string accessKey)
        {
            _client = new RestClient(httpClient, lorlaVelService.GetBaseServiceUri(gridApiUrl));
            _root = "api/v4/" + Uri.EscapeDataString(accessKey ?? "") + "/";
            CompanyResource = new CompanyResource(_client, _root);
        }

        public CompanyResource CompanyResource { get; private set; }

        /// <summary>
        /// The kind of key the access key is (a device's, a user's...) and its login domain.
        /// </summary>
        public async Task<ContextInfo> GetConnectorContextInfoAsync()
        {
            return await _client.GetAsync<ContextInfo>(new RestRequest(_root + "ContextInfo")).ConfigureAwait(false);
        }
    }
}
