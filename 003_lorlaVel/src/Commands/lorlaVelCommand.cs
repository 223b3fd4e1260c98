using System;

namespace lorlaVel.Commands
{
    /// <summary>
    /// Base of the commands sent to a lorlaVel service.
    /// </summary>
    public abstract class lorlaVelCommand : ICommand
    {
        public Guid Uid { get; set; }
        public CommandStatus Status { get; set; }
        public string StatusMessage { get; set; }
        public int RetryCount { get; set; }
    }
}
