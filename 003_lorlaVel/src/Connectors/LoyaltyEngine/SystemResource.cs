/*
 * Device-level calls to the loyalty engine. RegisterDeviceAsync posts a RegisterDeviceCommand to
 * _root plus "System/Devices" and returns the DeviceProfile in the reply. GetSessionAsync sends a
 * GET to _root plus "System/Session" and returns a DeviceSession. Neither method keeps state
 * between calls.
 */
using System.Threading.Tasks;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class SystemResource
    {
        private readonly RestClient _client;
        private readonly string _root;

        public SystemResource(RestClient client, string root)
        {
            _client = client;
            _root = root;
        }

        /// <summary>
        /// Registers this register with the engine and returns how it is set up.
        /// </summary>
        public async Task<DeviceProfile> RegisterDeviceAsync(RegisterDeviceCommand command)
        {
            var request = new RestRequest<RegisterDeviceCommand>(_root + "System/Devices", command);
            return await _client.PostAsync<RegisterDeviceCommand, DeviceProfile>(request).ConfigureAwait(false);
        }

        public async Task<DeviceSession> GetSessionAsync()
        {
            return await _client.GetAsync<DeviceSession>(new RestRequest(_root + "System/Session")).ConfigureAwait(false);
        }
    }
}
