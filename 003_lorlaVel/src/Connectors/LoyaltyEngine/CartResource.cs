/*
 * Turns each cart operation of the loyalty engine into one HTTP call. Commands go through
 * PostAsync, which posts the body to _root plus "Carts/Commands/" plus the command name and
 * deserializes the reply into the requested type. Reads use the client's GetAsync and clears use
 * DeleteAsync. Cart builds the path by Uid and BySourceExternalId builds the path by source
 * external id, so the /Customer and /Coupons sub-paths can follow either one.
 */
using System;
using System.Threading.Tasks;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// Carts, by their Uid or by the external id of the sale they belong to. Ids are escaped into
    /// the path.
    /// </summary>
    public class CartResource
    {
        private readonly RestClient _client;
        private readonly string _root;

        public CartResource(RestClient client, string root)
        {
            _client = client;
            _root = root;
        }

        /// <summary>
        /// Guid's default ToString gives the hyphenated 36-character form, so the path ends in
        /// Carts/ followed by that form.
        /// </summary>
        private string Cart(Guid cartUid) => _root + "Carts/" + cartUid;

        /// <summary>
        /// A null id becomes an empty segment. Escaping keeps the id as one segment, so "A/1" is
        /// sent as "A%2F1".
        /// </summary>
        private string BySourceExternalId(string cartSourceExternalId) => _root + "Carts/BySourceExternalId/" + Uri.EscapeDataString(cartSourceExternalId ?? "");

        /// <summary>
        /// Awaits with ConfigureAwait(false), so the continuation does not resume on a captured
        /// synchronization context. The expression-bodied reads and deletes below pass the client's
        /// task straight back without awaiting it.
        /// </summary>
        private async Task<TResponse> PostAsync<TCommand, TResponse>(string command, TCommand body)
        {
            var request = new RestRequest<TCommand>(_root + "Carts/Commands/" + command, body);
            return await _client.PostAsync<TCommand, TResponse>(request).ConfigureAwait(false);
        }

        /// <summary>
        /// Prices the cart's lines, applies the rules and coupons, and returns the priced cart.
        /// </summary>
        public Task<CalculatedCart> CalculateAsync(CalculateCartCommand command) => PostAsync<CalculateCartCommand, CalculatedCart>("Calculate", command);

        public Task<CartApproval> ApproveAsync(ApproveCartCommand command) => PostAsync<ApproveCartCommand, CartApproval>("Approve", command);

        public Task<CartCommitment> CommitAsync(CommitCartCommand command) => PostAsync<CommitCartCommand, CartCommitment>("Commit", command);

        public Task<AssignCartExternalIdResponse> AssignExternalIdAsync(AssignCartExternalIdCommand command) => PostAsync<AssignCartExternalIdCommand, AssignCartExternalIdResponse>("AssignExternalId", command);

        /// <summary>
        /// Uses the client's PostAsync without a response type, so no reply type is read.
        /// </summary>
        public async Task DeleteShipmentAsync(DeleteCartShipmentCommand command)
        {
            await _client.PostAsync(new RestRequest<DeleteCartShipmentCommand>(_root + "Carts/Commands/DeleteShipment", command)).ConfigureAwait(false);
        }

        public Task<CalculatedCart> GetAsync(Guid cartUid) => _client.GetAsync<CalculatedCart>(Cart(cartUid));

        public Task<CalculatedCart> GetBySourceExternalIdAsync(string cartSourceExternalId) => _client.GetAsync<CalculatedCart>(BySourceExternalId(cartSourceExternalId));

        public Task<Customer> GetCustomerAsync(Guid cartUid) => _client.GetAsync<Customer>(Cart(cartUid) + "/Customer");

        /// <summary>
        /// Builds its ByExternalId path inline with the same null and escaping rules; that segment
        /// differs from the BySourceExternalId paths used elsewhere.
        /// </summary>
        public Task<Customer> GetCustomerByExternalIdAsync(string cartExternalId) => _client.GetAsync<Customer>(_root + "Carts/ByExternalId/" + Uri.EscapeDataString(cartExternalId ?? "") + "/Customer");

        public Task<Customer> GetCustomerBySourceExternalIdAsync(string cartSourceExternalId) => _client.GetAsync<Customer>(BySourceExternalId(cartSourceExternalId) + "/Customer");

        public Task ClearCustomerAsync(Guid cartUid) => _client.DeleteAsync(Cart(cartUid) + "/Customer");

        public Task ClearCouponsAsync(Guid cartUid) => _client.DeleteAsync(Cart(cartUid) + "/Coupons");

        public Task ClearCouponsBySourceExternalIdAsync(string cartSourceExternalId) => _client.DeleteAsync(BySourceExternalId(cartSourceExternalId) + "/Coupons");
    }
}
