/*
 * Request body for a plugin session, adding no fields.
 */
using lorlaVel.Commands;

namespace lorlaVel.Connectors
{
    public class ProvisionPluginSessionCommand : ProvisionSessionCommand
    {
        public ProvisionPluginSessionCommand()
        { }
    }
}
