/*
 * Device registration body: the machine name and a version string.
 */
namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class RegisterDeviceCommand
    {
        public string MachineName { get; set; }
        public string Version { get; set; }
    }
}
