/*
 * Request body for a device session: the shared credentials and settings plus device, store and
 * organizational unit codes and names.
 */
using lorlaVel.Commands;

namespace lorlaVel.Connectors
{
	public class ProvisionDeviceSessionCommand : ProvisionSessionCommand
	{
        public ProvisionDeviceSessionCommand()
        { }
		
		public string DeviceCode { get; set; }
		public string DeviceName { get; set; }
		public string StoreCode { get; set; }
		public string StoreName { get; set; }
		public string OrgUnitCode { get; set; }
        public string OrgUnitName { get; set; }
    }
}
