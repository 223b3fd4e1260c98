/*
 * Request body for an application session, inheriting every device field and credential.
 */
using lorlaVel.Commands;
using System.Text.Json.Serialization;

namespace lorlaVel.Connectors
{
    public class ProvisionApplicationSessionCommand : ProvisionDeviceSessionCommand
    {
        public ProvisionApplicationSessionCommand()
        { }
    }
}
