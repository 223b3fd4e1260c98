/*
 * Settings for one service integration: credentials, a security key, an optional connector API URL
 * and free-form custom settings.
 */
using lorlaVel.Commands;
using System;

namespace lorlaVel.Entities.ServiceIntegration
{
	public class ServiceConfiguration
	{
		public ServiceConfiguration()
		{
			// Starts as an empty ExpandoObject, so members can be added at run time. Because it is
			// typed as object, it can be replaced with any value.
			CustomSettings = new System.Dynamic.ExpandoObject();
		}

		public Guid ServiceIntegrationUid { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
		public string SecurityKey { get; set; }
        public string CustomConnectorApiUrl { get; set; }

        public object CustomSettings { get; set; }
	}
}
