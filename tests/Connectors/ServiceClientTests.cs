/*
 * Runs three service helpers against TestHttpServer: KeyDispenser's access key request,
 * lorlaVelService's service URL lookup by login domain, and Logger's batch upload of events. The
 * Logger test points one logger first at a failing server and then at a working one. This shows
 * that events are held until a post succeeds.
 */
using System.Net.Http;
using System.Threading.Tasks;
using lorlaVel.Connectors;
using LorlaVel.Tests.Support;
using Newtonsoft.Json.Linq;
using Xunit;

namespace LorlaVel.Tests.Connectors
{
    public class ServiceClientTests
    {
        [Fact]
        public async Task KeyDispenser_posts_the_keys_and_returns_the_access_key()
        {
            using (var server = new TestHttpServer(r => (200, "{\"status\":\"success\",\"data\":\"ACCESS-1\"}")))
            {
                // The order of the arguments matters: the first goes out as ConnectorKey and the
                // second as ApiKey, as the body checks below confirm.
                var key = await new KeyDispenser(new HttpClient(), "store1", server.Url).GetAccessKeyAsync("CONN", "API");

                Assert.Equal("ACCESS-1", key);
                var sent = Assert.Single(server.Requests);
                Assert.Equal("POST", sent.Method);
                Assert.Equal("/api/v4/KeyDispenser", sent.Path);
                var body = JObject.Parse(sent.Body);
                Assert.Equal("store1", (string)body["LoginDomain"]);
                Assert.Equal("API", (string)body["ApiKey"]);
                Assert.Equal("CONN", (string)body["ConnectorKey"]);
            }
        }

        [Fact]
        public async Task GetServiceUrls_asks_the_domain_service_for_the_login_domain()
        {
            using (var server = new TestHttpServer(r => (200, "{\"status\":\"success\",\"data\":{\"LoginDomain\":\"store1\",\"GridApiUrl\":\"http://grid/\"}}")))
            {
                // The trailing slash is trimmed, yet the request path still begins with one slash,
                // so the helper adds its own separator before api/v4.
                var urls = await lorlaVelService.GetServiceUrlsAsync(new HttpClient(), "store1", server.Url.TrimEnd('/'));

                Assert.Equal("http://grid/", urls.GridApiUrl);
                Assert.Equal("/api/v4/ServiceUrls/store1", Assert.Single(server.Requests).Path);
            }
        }

        [Fact]
        public async Task Logger_submits_its_events_in_one_batch_and_keeps_them_when_the_post_fails()
        {
            var logger = new Logger();
            logger.LogError("first {0}", 1);
            logger.LogInfo("second");
            // Trace entries are not kept while tracing is off, which is why the count below is 2,
            // not 3.
            logger.LogTrace("dropped while tracing is off");

            using (var failing = new TestHttpServer(r => (500, "down")))
            {
                // The 500 reply does not throw out of SubmitLogsAsync, and the two events stay
                // queued for the next attempt.
                await logger.SubmitLogsAsync(failing.Url, "KEY");
            }
            Assert.Equal(2, logger.Count);

            using (var server = new TestHttpServer(r => (200, "{\"status\":\"success\"}")))
            {
                await logger.SubmitLogsAsync(server.Url, "KEY");

                var sent = Assert.Single(server.Requests);
                // The access key goes into the path, and both events travel in a single POST.
                Assert.Equal("/api/v4/KEY/Logger/Multiple", sent.Path);
                var events = JArray.Parse(sent.Body);
                Assert.Equal(2, events.Count);
                // The message is stored already formatted, with 1 filled into the placeholder.
                Assert.Contains(events, e => (string)e["Message"] == "first 1");
                // The queue is emptied only after the successful post.
                Assert.Equal(0, logger.Count);
            }
        }
    }
}
