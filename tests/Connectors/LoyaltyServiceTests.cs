/*
 * Runs LoyaltyService against a local TestHttpServer. One test checks the path and body a cart
 * calculation sends and how the reply's alerts are typed. The other checks that an error envelope
 * surfaces as ApiException carrying its code.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using lorlaVel.Connectors;
using lorlaVel.Connectors.LoyaltyEngine;
using LorlaVel.Tests.Support;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LorlaVel.Tests.Connectors
{
    public class LoyaltyServiceTests
    {
        [Fact]
        public async Task Calculate_posts_the_cart_with_the_access_key_and_reads_its_alerts()
        {
            var alert = Guid.NewGuid();
            // The same GUID is used for the cart and the alert, so comparing Uid also checks that
            // the string is parsed into a Guid.
            using (var server = new TestHttpServer(r => (200, "{\"status\":\"success\",\"data\":{\"Cart\":{\"Uid\":\"" + alert + "\"},\"LoyaltySummary\":{\"Alerts\":[{\"Uid\":\"" + alert + "\",\"SnippetUrl\":\"http://x/alert\",\"Category\":\"Problem\",\"Extra\":5,\"Item\":\"mug\"}]}}}")))
            {
                var cart = await new LoyaltyService(new HttpClient(), server.Url + "engine", "KEY 1").CartResource.CalculateAsync(
                    new CalculateCartCommand { Cart = new Cart { Lines = { } } });

                var sent = Assert.Single(server.Requests);
                // The base URL ends in an engine segment and the key contains a space, so this
                // path shows the segment kept and the key percent-encoded as KEY%201.
                Assert.Equal("/engine/api/v4/KEY%201/Carts/Commands/Calculate", sent.Path);
                Assert.NotNull(JObject.Parse(sent.Body)["Cart"]);
                var read = Assert.Single(cart.LoyaltySummary.Alerts);
                Assert.Equal(alert, read.Uid);
                Assert.Equal("http://x/alert", read.SnippetUrl);
                Assert.Equal(lorlaVel.Entities.AlertCategory.Problem, read.Category);
                // Extra and Item are not typed alert fields, so they end up in CustomFields.
                // Extra's stored type is not asserted, so the number is compared through its
                // string form.
                Assert.Equal(5L, Convert.ToInt64(read.CustomFields["Extra"].ToString()));
                Assert.Equal("mug", read.CustomFields["Item"]);
                // Setting Category to null through the indexer makes the typed property read back
                // the enum default, so both views read the same value.
                read["Category"] = null;
                Assert.Equal(default(lorlaVel.Entities.AlertCategory), read.Category);
            }
        }

        [Fact]
        public async Task A_service_error_reaches_the_caller_as_ApiException_with_its_code()
        {
            using (var server = new TestHttpServer(r => (200, "{\"status\":\"error\",\"code\":\"ServiceRedirect\",\"message\":\"Use another url\"}")))
            {
                // The HTTP status is 200, so the failure comes from the envelope's status field
                // alone.
                var ex = await Assert.ThrowsAsync<ApiException>(() => new LoyaltyService(new HttpClient(), server.Url, "KEY").SystemResource.GetSessionAsync());

                Assert.Equal("ServiceRedirect", ex.Code);
            }
        }
    }
}
