/*
 * Customer calls to the loyalty engine, all under _root plus "Customers". ResolveAsync posts a
 * partly filled Customer to Commands/Resolve and returns the match the engine sends back. GetAsync
 * reads one customer by Uid. SaveAsync posts a SaveCustomerCommand to Commands/Save. The two
 * posting methods await with ConfigureAwait(false), while GetAsync returns the client's task
 * without awaiting it.
 */
using System;
using System.Threading.Tasks;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class CustomerResource
    {
        private readonly RestClient _client;
        private readonly string _root;

        public CustomerResource(RestClient client, string root)
        {
            _client = client;
            _root = root;
        }

        /// <summary>
        /// Finds the customer that the given fields (loyalty card number, email address) identify.
        /// </summary>
        public async Task<Customer> ResolveAsync(Customer searchCustomer)
        {
            var request = new RestRequest<Customer>(_root + "Customers/Commands/Resolve", searchCustomer);
            return await _client.PostAsync<Customer, Customer>(request).ConfigureAwait(false);
        }

        public Task<Customer> GetAsync(Guid customerUid) => _client.GetAsync<Customer>(_root + "Customers/" + customerUid);

        public async Task<SaveCustomerResponse> SaveAsync(SaveCustomerCommand command)
        {
            var request = new RestRequest<SaveCustomerCommand>(_root + "Customers/Commands/Save", command);
            return await _client.PostAsync<SaveCustomerCommand, SaveCustomerResponse>(request).ConfigureAwait(false);
        }
    }
}
