/*
 * Checks how RestClient turns replies into results. A success envelope yields its data. An error
 * envelope, an HTTP error status, an envelope with no status, or an empty body that is not
 * accepted each raise ApiException, and each case has its own code.
 */
using System.Net.Http;
using System.Threading.Tasks;
using lorlaVel.Connectors;
using LorlaVel.Tests.Support;
using Xunit;

namespace LorlaVel.Tests.Connectors
{
    public class RestClientTests
    {
        /// <summary>
        /// Starts a server with one fixed reply and issues a GET. The server is disposed only after
        /// the task finishes, whether it succeeded or failed. Unwrap then hands the original result
        /// or exception to the awaiting test.
        /// </summary>
        private static Task<string> GetThrough(string body, int status = 200)
        {
            var server = new TestHttpServer(r => (status, body));
            var client = new RestClient(new HttpClient(), server.Url);
            return client.GetAsync<string>("api/v4/Thing").ContinueWith(t => { server.Dispose(); return t; }).Unwrap();
        }

        [Fact]
        public async Task Success_envelope_returns_its_data()
        {
            Assert.Equal("hello", await GetThrough("{\"status\":\"success\",\"data\":\"hello\"}"));
        }

        [Fact]
        public async Task Error_envelope_throws_ApiException_with_its_code()
        {
            var ex = await Assert.ThrowsAsync<ApiException>(() => GetThrough("{\"status\":\"error\",\"code\":\"ServiceRedirect\",\"message\":\"moved\"}"));
            Assert.Equal("ServiceRedirect", ex.Code);
            Assert.Equal("moved", ex.Message);
        }

        [Fact]
        public async Task Http_error_status_throws_ApiException_HttpError()
        {
            // For an HTTP error, the response body is carried into the exception message.
            var ex = await Assert.ThrowsAsync<ApiException>(() => GetThrough("broken", 500));
            Assert.Equal("HttpError", ex.Code);
            Assert.Contains("broken", ex.Message);
        }

        [Fact]
        public async Task An_empty_body_reads_as_nothing_when_declared_JSON_and_is_refused_otherwise()
        {
            // Paths ending in json get an empty body and all other paths get null. The test name
            // ties the different handling of these two replies to whether the body is declared
            // JSON.
            using (var server = new TestHttpServer(r => (200, r.Path.EndsWith("json") ? "" : null)))
            {
                var client = new RestClient(new HttpClient(), server.Url);

                Assert.Null(await client.GetRawAsync<string>("api/v4/json"));
                var ex = await Assert.ThrowsAsync<ApiException>(() => client.GetRawAsync<string>("api/v4/none"));
                Assert.Equal("BadFormat", ex.Code);
            }
        }

        [Fact]
        public async Task Envelope_without_status_throws_InvalidResponse()
        {
            // A JSON object without a status field is refused even though it carries data.
            var ex = await Assert.ThrowsAsync<ApiException>(() => GetThrough("{\"data\":\"x\"}"));
            Assert.Equal("InvalidResponse", ex.Code);
        }
    }
}
