/*
 * Command payloads for setting up and tearing down a service integration and for the webhooks
 * these steps call. The provision and deprovision commands carry session, client service and
 * integration Uids plus the webhook URL to call. The webhook commands carry a login domain, an API
 * key and the integration Uid, and the provisioning one also carries a ServiceConfiguration. All
 * derive from lorlaVelCommand and hold data only.
 */
using lorlaVel.Commands;
using System;

namespace lorlaVel.Entities.ServiceIntegration
{
	public class ProvisionServiceWebhookCommand : lorlaVelCommand
	{
		/// <summary>
		/// This is an identifier that tells the callback which WebApiSetting to use
		/// </summary>
		public string LoginDomain { get; set; }
		public string ApiKey { get; set; }
		public Guid ServiceIntegrationUid { get; set; }
		public string CustomDomainUrl { get; set; }

		/// <summary>
		/// Unlike ProvisionServiceCommand, this command leaves Configuration null until it is
		/// assigned.
		/// </summary>
		public ServiceConfiguration Configuration { get; set; }
	}

	public class DeprovisionServiceWebhookCommand : lorlaVelCommand
	{
		/// <summary>
		/// This is an identifier that tells the callback which WebApiSetting to use
		/// </summary>
		public string LoginDomain { get; set; }
		public string ApiKey { get; set; }
		public Guid ServiceIntegrationUid { get; set; }
	}

	public class DataSyncWebhookCommand : lorlaVelCommand
	{
		public string SessionKey { get; set; }
		public Guid ServiceIntegrationUid { get; set; }
	}


	public class ProvisionServiceCommand : lorlaVelCommand
	{
		public ProvisionServiceCommand()
		{
			// Starts with an empty configuration so callers can fill its fields directly.
			Configuration = new ServiceConfiguration();
		}

		public Guid ProvisionSessionUid { get; set; }
		public Guid ClientServiceUid { get; set; }
		public string ServiceName { get; set; }
		public Guid? ServiceIntegrationUid { get; set; }
		public string OrgUnitCode { get; set; }
		public string ConnectorKey { get; set; }
		public string ApiKey { get; set; }
		public string ProvisionServiceWebhookUrl { get; set; }
		public ServiceConfiguration Configuration { get; set; }
	}

	public class DeprovisionServiceCommand : lorlaVelCommand
	{
		public Guid ProvisionSessionUid { get; set; }
		public Guid ClientServiceUid { get; set; }
		public Guid? ServiceIntegrationUid { get; set; }
		/// <summary>
		/// Defaults to false unless the caller asks for the integration to be deleted.
		/// </summary>
		public bool DeleteServiceIntegration { get; set; }
		public string DeprovisionServiceWebhookUrl { get; set; }
	}
}
