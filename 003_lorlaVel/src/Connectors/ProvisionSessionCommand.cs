using lorlaVel.Commands;
using System;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;

namespace lorlaVel.Connectors
{
	public abstract class ProvisionSessionCommand : QueuedCommand
    {
        public ProvisionSessionCommand()
		{
            // Starts as an empty dynamic object, so callers can add members without a null check.
            // Replacing it with null is allowed.
            CustomSettings = new ExpandoObject();
        }
        public string ConnectorKey { get; set; }
        /// <summary>
        /// Kept so older callers still compile. The typed credential objects carry the current
        /// settings.
        /// </summary>
        [Obsolete]
        public string ApplicationApiKey { get; set; }
        public BasicAuthCredentials BasicAuthCredentials { get; set; }
        public ApiKeyCredentials ApiKeyCredentials { get; set; }
        public OAuthClientCredentials OAuthClientCredentials { get; set; }
        /// <summary>
        /// A flag only. Which host it selects is decided by the service.
        /// </summary>
        public bool UseStagingServiceUrl { get; set; }
        /// <summary>
        /// Code from an organizational unit, that required both to access services
        /// </summary>
        public string ReferralPartnerCode { get; set; }
        /// <summary>
        /// Code for the Edition.
        /// </summary>
        public string EditionProductCode { get; set; }
        /// <summary>
        /// Any custom or other provisioning settings not account for in this model.
        /// Note.  If trying to pass a Dictionary, use Object version of the JObject (http://stackoverflow.com/questions/19140649/convert-json-object-string-to-json-object-in-c-sharp
        /// </summary>
        public object CustomSettings { get; set; }
    }
}
