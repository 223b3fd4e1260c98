/*
 * Provisioning request with device, store and organizational unit codes and names; the connector
 * scope given to the constructor is kept in a private property.
 */
using lorlaVel.Commands;

namespace lorlaVel.Connectors
{
    public class ProvisionBackofficeConnectorSessionCommand : ProvisionSessionCommand
	{
		public ProvisionBackofficeConnectorSessionCommand(ConnectorScope connectorScope)
		{ ConnectorScope = connectorScope; }
	    private ConnectorScope ConnectorScope { get; set; }

		public string DeviceCode { get; set; }
        public string DeviceName { get; set; }
        public string StoreCode { get; set; }
        public string StoreName { get; set; }
        public string OrgUnitCode { get; set; }
		public string OrgUnitName { get; set; }
	}
}
