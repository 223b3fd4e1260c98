/*
 * Request body for a service provider session, adding no fields.
 */
using lorlaVel.Commands;

namespace lorlaVel.Connectors
{
    public class ProvisionServiceProviderSessionCommand: ProvisionSessionCommand
    {
        public ProvisionServiceProviderSessionCommand()
        { }
    }
}
