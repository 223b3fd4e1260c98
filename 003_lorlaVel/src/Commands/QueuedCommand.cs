using System;

namespace lorlaVel.Commands
{
    /// <summary>
    /// Base of the commands that wait in a queue until a service takes them.
    /// </summary>
    public abstract class QueuedCommand : IQueuedCommand
    {
        public Guid Uid { get; set; }
        public CommandStatus Status { get; set; }
        public string StatusMessage { get; set; }
        public int RetryCount { get; set; }
    }
}
