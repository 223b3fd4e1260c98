/*
 * Reads the company's tenders from the grid service. GetAllTendersAsync sends a GET to _root plus
 * "Company/Tenders" and deserializes the reply into a list of Tender. _root is joined without a
 * separator, so it must end in a slash.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using lorlaVel.Connectors.Grid.Common.DM;

namespace lorlaVel.Connectors.Grid
{
    public class CompanyResource
    {
        private readonly RestClient _client;
        private readonly string _root;

        public CompanyResource(RestClient client, string root)
        {
            _client = client;
            _root = root;
        }

        public async Task<List<Tender>> GetAllTendersAsync()
        {
            return await _client.GetAsync<List<Tender>>(new RestRequest(_root + "Company/Tenders")).ConfigureAwait(false);
        }
    }
}
