using lorlaVel.Commands;
using System;

namespace lorlaVel.Connectors
{
    /// <summary>
    /// Response model from the ProvisioningService session calls
    /// </summary>
    public class ProvisionSession : ProvisionSessionCommand
    {
        /// <summary>
        /// Inherits every command field, so one response type serves all session kinds. Each kind
        /// fills only the fields it uses.
        /// </summary>
        public ProvisionSession()
        { }

        public string ProvisionSessionKey { get; set; }

        /// <summary>
        /// The result of the http POST to create the session, represents the response to a mobile client to launch the browser with the deeplink result (client provisioning snippet to operate some type of mobile frameworqk like Cordova, Xamarin, or pure IOS)
        /// </summary>
        public string ProvisionSnippetUrl { get; set; }

       
        #region Application Connector Result

        /// <summary>
        /// A Guid, not nullable, so it reads Guid.Empty when the service leaves it out.
        /// </summary>
        public System.Guid ConnectorUid { get; set; }
        public string LoginDomain { get; set; }
        public string StoreCode { get; set; }
        public string StoreName { get; set; }
        public string DeviceCode { get; set; }
        public string DeviceName { get; set; }
        public string OrgUnitCode { get; set; }
        public string OrgUnitName { get; set; }
        public bool ProvisionService { get; set; }
        public bool ProvisionStore { get; set; }
        public bool ProvisionDevice { get; set; }
        
        /// <summary>
        /// Only provided when using api key validation mechanism
        /// </summary>
        public string ApiKey { get; set; }
        /// <summary>
        /// Present when the service has already issued a connector access key.
        /// </summary>
        public string AccessKey { get; set; }

        #endregion

        #region Plugin Connector Result

        /// <summary>
        /// Nullable, so a missing value can be told apart from an empty Guid.
        /// </summary>
        public System.Guid? ClientUid { get; set; }
        public string SolutionCode { get; set; }
        public System.Guid? ServiceUid { get; set; }
        public ServiceUrls ServiceUrls { get; set; }

        #endregion
    }
}
