/*
 * Plain settable holder for a login domain, an API key and a connector key.
 */
namespace lorlaVel.Access
{
    public class AccessKeyRequest
    {
        public string LoginDomain { get; set; }
        public string ApiKey { get; set; }
        public string ConnectorKey { get; set; }
    }
}
