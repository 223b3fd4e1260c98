/*
 * Four choices with implicit values 0 to 3; None is the default.
 */
namespace lorlaVel.Connectors
{
    public enum AuthScheme
    {
        None, 
        ApiKey,
        Basic,
        OAuthClientCredentials
    }
}
