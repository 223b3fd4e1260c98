/*
 * Credential shapes a provisioning command can carry. Each shares an account id and endpoint, and
 * adds an API key, a username and password, or an OAuth client id, secret, token URL and scopes.
 */
using System;

namespace lorlaVel.Connectors
{
    public abstract class ApplicationCredentials
    {
        public string AccountId { get; set; }
        public Uri EndpointUrl { get; set; }
    }

    public sealed class ApiKeyCredentials : ApplicationCredentials
    {
        public string ApiKey { get; set; }
    }

    public sealed class BasicAuthCredentials : ApplicationCredentials
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public sealed class OAuthClientCredentials : ApplicationCredentials
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set;}
        public string TokenUrl { get; set; }
        public string[] Scopes { get; set; }
    }
}
