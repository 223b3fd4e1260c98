using System;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// A session of this device; its key opens the POS snippets.
    /// </summary>
    public class DeviceSession
    {
        public Guid Key { get; set; }
    }
}
