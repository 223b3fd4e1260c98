/*
 * Sends JSON over an HttpClient to resources resolved against a base URI, and turns replies into
 * typed results or ApiException. Each verb has a Raw method that builds the message through
 * GetHttpRequest, sends it and hands the reply to ProcessHttpResponseAsync, which checks the
 * status code before deserializing. The plain methods call the Raw ones with the type wrapped in
 * RestResponse, and ProcessRestResponse then unwraps Data or throws on the envelope's status. The
 * base URI, the header dictionary and the scheme and token from AddBasicCredentials are shared by
 * every request. Dispose releases the HttpClient, including one the caller passed in.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using lorlaVel.Utilities;
using Newtonsoft.Json;

namespace lorlaVel.Connectors
{
    public class RestClient : IDisposable
    {
        /// <summary>
        /// Disposed by Dispose whether it was created here or handed in, so disposing this instance
        /// also ends use of a passed-in HttpClient for anyone else holding it.
        /// </summary>
        protected readonly HttpClient Client;

        /// <summary>
        /// Resources are resolved with new Uri(base, resource). A base ending in .../api/ plus
        /// items gives .../api/items, but without the trailing slash the last segment is replaced,
        /// giving .../items, and a resource starting with a slash replaces the whole path.
        /// </summary>
        private readonly Uri _baseUri;
        /// <summary>
        /// Copied onto every request by GetHttpRequest and filled only through AddHeader.
        /// </summary>
        private readonly IDictionary<string, string> _headers;

        private bool _disposed;

        /// <summary>
        /// Set only by AddBasicCredentials, together with AuthorizationScheme; both stay null until
        /// then, and GetHttpRequest skips the stored header while the scheme is null or whitespace.
        /// </summary>
        public string AuthorizationToken { get; private set; }
        public string AuthorizationScheme { get; private set; }

        public RestClient(HttpClient client, Uri baseUri)
        {
            // The base URI check runs before any HttpClient is created here.
            Guard.NotNull(baseUri, "baseUri");

            // A null client is replaced by a fresh HttpClient with default settings, which this
            // instance then owns and disposes.
            if (client == null)
            {
                client = new HttpClient();
            }

            Client = client;
            _baseUri = baseUri;

            _headers = new Dictionary<string, string>();
        }

        /// <summary>
        /// new Uri(baseUri) is evaluated before the other constructor runs, so a null string throws
        /// ArgumentNullException and a relative one throws UriFormatException there, ahead of the
        /// Guard check.
        /// </summary>
        public RestClient(HttpClient client, string baseUri) : this(client, new Uri(baseUri))
        {
        }

        /// <summary>
        /// The Authorization header is chosen by precedence. A non-null bearerToken, even an empty
        /// one, sends Bearer with that token; otherwise the stored scheme is used when set, with a
        /// null token sent as empty. Example: after AddBasicCredentials, passing accessToken t
        /// sends Bearer t, not Basic.
        /// </summary>
        protected HttpRequestMessage GetHttpRequest(HttpMethod method, string resource, string bearerToken)
        {
            var request = new HttpRequestMessage()
            {
                Method = method,
                RequestUri = new Uri(_baseUri, resource)
            };

            if (bearerToken != null)
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", bearerToken);
            }
            else
            {
                if (!String.IsNullOrWhiteSpace(this.AuthorizationScheme))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue(this.AuthorizationScheme, this.AuthorizationToken ?? "");
                }
            }

            // These are added as request headers, so a content header name such as Content-Type
            // makes Headers.Add throw InvalidOperationException on each request.
            foreach (var header in _headers)
            {
                request.Headers.Add(header.Key, header.Value);
            }

            return request;
        }

        public void AddHeader(string key, string value)
        {
            // Dictionary.Add throws ArgumentException for a key already present, and no member
            // removes one, so a header stays for every later request.
            _headers.Add(key, value);
        }

        public RestClient AddBasicCredentials(string username, string password)
        {
            // The two parts are joined with a colon before encoding, and a null part concatenates
            // as empty. Example: a and b give the bytes of a:b, encoded as YTpi.
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(username + ":" + password);

            this.AuthorizationToken = Convert.ToBase64String(plainTextBytes);
            // Replaces any earlier scheme and token, and applies only to calls that pass no
            // accessToken.
            this.AuthorizationScheme = "Basic";

            return this;
        }

        //
        // POST
        //

        public async Task<TResponse> PostAsync<TRequest, TResponse>(RestRequest<TRequest> request, CancellationToken? token = null, string accessToken = null)
        {
            // The body must be a RestResponse envelope; ProcessRestResponse returns its Data on
            // success and throws otherwise.
            var restResponse = await PostRawAsync<TRequest, RestResponse<TResponse>>(request, token, accessToken).ConfigureAwait(false);

            return ProcessRestResponse(restResponse);
        }

        public async Task PostAsync<TRequest>(RestRequest<TRequest> request, CancellationToken? token = null, string accessToken = null)
        {
            // Even without a result, the body must be an envelope whose status is success, or an
            // ApiException is thrown.
            var restResponse = await PostRawAsync<TRequest, RestResponse>(request, token, accessToken).ConfigureAwait(false);

            ProcessRestResponse(restResponse);
        }

        public async Task<TResponse> PostRawAsync<TRequest, TResponse>(RestRequest<TRequest> request, CancellationToken? token = null, string accessToken = null)
        {
            // The entity is serialized with Newtonsoft.Json as UTF-8 JSON; a null Entity becomes
            // the text null.
            var content = new StringContent(JsonConvert.SerializeObject(request.Entity), Encoding.UTF8, "application/json");
            using var httpRequest = GetHttpRequest(HttpMethod.Post, request.Resource, accessToken);
            httpRequest.Content = content;
            using var httpResponse = await Client.SendAsync(httpRequest, token ?? CancellationToken.None).ConfigureAwait(false);
            return await ProcessHttpResponseAsync<TResponse>(httpResponse).ConfigureAwait(false);
        }

        public async Task PostRawNoReplyAsync<TRequest>(RestRequest<TRequest> request, CancellationToken? token = null, string accessToken = null)
        {
            var content = new StringContent(JsonConvert.SerializeObject(request.Entity), Encoding.UTF8, "application/json");
            using var httpRequest = GetHttpRequest(HttpMethod.Post, request.Resource, accessToken);
            httpRequest.Content = content;
            using var httpResponse = await Client.SendAsync(httpRequest, token ?? CancellationToken.None).ConfigureAwait(false);
            // Only the status code is checked, and a successful body is never read.
            await ProcessHttpStatusCodeAsync(httpResponse).ConfigureAwait(false);
        }

        //
        // GET
        //

        public Task<TResponse> GetAsync<TResponse>(string resource, CancellationToken? token = null)
        {
            // No accessToken can be given here, so the stored scheme applies if one is set; the
            // resource is passed to Guard.NotNullOrWhitespace by RestRequest.
            return GetAsync<TResponse>(new RestRequest(resource), token);
        }

        public Task<TResponse> GetRawAsync<TResponse>(string resource, CancellationToken? token = null)
        {
            return GetRawAsync<TResponse>(new RestRequest(resource), token);
        }

        public async Task<TResponse> GetAsync<TResponse>(RestRequest request, CancellationToken? token = null, string accessToken = null)
        {
            var restResponse = await GetRawAsync<RestResponse<TResponse>>(request, token, accessToken).ConfigureAwait(false);

            return ProcessRestResponse(restResponse);
        }

        public async Task<TResponse> GetRawAsync<TResponse>(RestRequest request, CancellationToken? token = null, string accessToken = null)
        {
            using var httpRequest = GetHttpRequest(HttpMethod.Get, request.Resource, accessToken);
            using var httpResponse = await Client.SendAsync(httpRequest, token ?? CancellationToken.None).ConfigureAwait(false);
            return await ProcessHttpResponseAsync<TResponse>(httpResponse);
        }

        //
        // PUT
        //

        public async Task<TResponse> PutAsync<TRequest, TResponse>(RestRequest<TRequest> request, CancellationToken? token = null, string accessToken = null)
        {
            var restResponse = await PutRawAsync<TRequest, RestResponse<TResponse>>(request, token, accessToken).ConfigureAwait(false);

            return ProcessRestResponse(restResponse);
        }

        /// <summary>
        /// The response is disposed in the finally block, so it is released after the body is read
        /// or when processing throws.
        /// </summary>
        public async Task<TResponse> PutRawAsync<TRequest, TResponse>(RestRequest<TRequest> request, CancellationToken? token = null, string accessToken = null)
        {
            var content = new StringContent(JsonConvert.SerializeObject(request.Entity), Encoding.UTF8, "application/json");
            using var httpRequest = GetHttpRequest(HttpMethod.Put, request.Resource, accessToken);
            httpRequest.Content = content;

            var httpResponse = await Client.SendAsync(httpRequest, token ?? CancellationToken.None).ConfigureAwait(false);

            try
            {
                return await ProcessHttpResponseAsync<TResponse>(httpResponse).ConfigureAwait(false);
            }
            finally
            {
                httpResponse?.Dispose();
            }
        }

        public async Task PutAsync<TRequest>(RestRequest<TRequest> request, CancellationToken? token = null, string accessToken = null)
        {
            var content = new StringContent(JsonConvert.SerializeObject(request.Entity), Encoding.UTF8, "application/json");

            using var httpRequest = GetHttpRequest(HttpMethod.Put, request.Resource, accessToken);
            httpRequest.Content = content;
            using var httpResponse = await Client.SendAsync(httpRequest, token ?? CancellationToken.None).ConfigureAwait(false);
            // Only the HTTP status and a readable body are required; unlike PostAsync without a
            // result, the envelope's status is not examined.
            await ProcessHttpResponseAsync<object>(httpResponse).ConfigureAwait(false);
        }

        //
        // DELETE
        //

        public Task DeleteAsync(string resource, CancellationToken? token = null, string accessToken = null)
        {
            return DeleteAsync(new RestRequest(resource), token, accessToken);
        }

        /// <summary>
        /// This verb differs from the others: 404 counts as done, other failures carry only the
        /// reason phrase, and the body is optional.
        /// </summary>
        public async Task DeleteAsync(RestRequest request, CancellationToken? token = null, string accessToken = null)
        {
            using var httpRequest = GetHttpRequest(HttpMethod.Delete, request.Resource, accessToken);

            var httpResponse = await Client.SendAsync(httpRequest, token ?? CancellationToken.None).ConfigureAwait(false);

            try
            {
                // A missing resource is treated as already deleted, so the call returns without
                // error.
                if (httpResponse.StatusCode == System.Net.HttpStatusCode.NotFound) return;

                if (!httpResponse.IsSuccessStatusCode)
                {
                    throw new ApiException(httpResponse.StatusCode, "HttpError", httpResponse.ReasonPhrase);
                }

                // A null Content or a blank body ends the call with no further checks.
                var message = httpResponse.Content == null ? null : await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);

                if (String.IsNullOrWhiteSpace(message)) return;

                RestResponse result = null;
                try
                {
                    // Parse failures are swallowed and leave result null, so a non-JSON body such
                    // as ok is accepted.
                    result = JsonConvert.DeserializeObject<RestResponse>(message);
                } catch {}

                // The envelope is checked only when it has a status. Example: a 200 reply with
                // status error and code X throws ApiException with code X, while any status other
                // than success or error throws InvalidResponse.
                if (!String.IsNullOrWhiteSpace(result?.Status))
                {
                    ProcessRestResponse(result);
                }
            }
            finally
            {
                httpResponse?.Dispose();
            }
        }

        //
        // HEAD
        //

        public async Task<TResponse> HeadAsync<TResponse>(RestRequest request, CancellationToken? token = null, string accessToken = null)
        {
            var restResponse = await HeadRawAsync<RestResponse<TResponse>>(request, token, accessToken).ConfigureAwait(false);

            return ProcessRestResponse(restResponse);
        }

        public async Task<TResponse> HeadRawAsync<TResponse>(RestRequest request, CancellationToken? token = null, string accessToken = null)
        {
            using var httpRequest = GetHttpRequest(HttpMethod.Head, request.Resource, accessToken);
            var httpResponse = await Client.SendAsync(httpRequest, token ?? CancellationToken.None).ConfigureAwait(false);

            try
            {
                return await ProcessHttpResponseAsync<TResponse>(httpResponse).ConfigureAwait(false);
            }
            finally
            {
                httpResponse?.Dispose();
            }
        }

        //
        // PROCESSORS
        //

        private async Task<TEntity> ProcessHttpResponseAsync<TEntity>(HttpResponseMessage response)
        {
            // The status is checked first, so an error body is reported through ApiException and
            // never reaches the deserializer.
            await ProcessHttpStatusCodeAsync(response).ConfigureAwait(false);

            // ContentLength is null when the length is unknown, so this check runs only for an
            // explicit zero. An empty body must then be declared JSON; it reads as nothing.
            if (response.Content.Headers.ContentLength == 0)
            {
                // Media types are compared case-insensitively. A missing ContentType yields null,
                // which matches neither, so a zero-length text/plain or untyped reply throws
                // BadFormat.
                if (!string.Equals(response.Content.Headers.ContentType?.MediaType, "application/json", StringComparison.InvariantCultureIgnoreCase)
                    && !string.Equals(response.Content.Headers.ContentType?.MediaType, "text/json", StringComparison.InvariantCultureIgnoreCase))
                {
                    throw new ApiException("BadFormat", "Response must be in JSON");
                }
            }

            // ReadAsAsync chooses a media type formatter from the reply's content type; a body of
            // unknown or non-zero length reaches here whatever that type is.
            return await response.Content.ReadAsAsync<TEntity>().ConfigureAwait(false);
        }

        /// <summary>
        /// For a non-2xx reply, the ApiException message is the reason phrase when the body is
        /// declared empty or has no content type, and the whole body text otherwise. Example: a 400
        /// reply with a JSON error body puts that JSON text in the message.
        /// </summary>
        public async Task ProcessHttpStatusCodeAsync(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                if (response.Content.Headers.ContentLength == 0 || response.Content.Headers.ContentType == null)
                {
                    throw new ApiException(response.StatusCode, "HttpError", response.ReasonPhrase);
                }

                throw new ApiException(response.StatusCode, "HttpError", await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
        }

        private void ProcessRestResponse(RestResponse restResponse)
        {
            // Status is matched exactly and case-sensitively, so Success or a null envelope ends
            // in InvalidResponse.
            switch (restResponse?.Status)
            {
                case "success":
                    return;
                case "error":
                    throw new ApiException(restResponse.Code, restResponse.Message, restResponse.Context);
                default:
                    throw new ApiException("InvalidResponse", "Response must have a status.");
            }
        }

        private TEntity ProcessRestResponse<TEntity>(RestResponse<TEntity> restResponse)
        {
            switch (restResponse?.Status)
            {
                case "success":
                    // Data may be null or default even on success, and it is returned as given.
                    return restResponse.Data;
                case "error":
                    throw new ApiException(restResponse.Code, restResponse.Message, restResponse.Context);
                default:
                    throw new ApiException("InvalidResponse", "Response must have a status.");
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// _disposed makes repeat calls do nothing, and the client is released only when disposing
        /// is true, as when called from Dispose().
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing && Client != null)
                {
                    Client.Dispose();
                }

                this._disposed = true;
            }
        }
    }
}
