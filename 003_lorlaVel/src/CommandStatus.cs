using System;

namespace lorlaVel
{
    /// <summary>
    /// Enum CommandStatus
    /// </summary>
    public enum CommandStatus
    {
        /// <summary>
        /// The pending
        /// </summary>
        Pending = 0,
        /// <summary>
        /// The succeeded
        /// </summary>
        Succeeded = 1,
        /// <summary>
        /// The failed
        /// </summary>
        Failed = 2,
        /// <summary>
        /// The reversed
        /// </summary>
        Reversed = 3
    }
}
