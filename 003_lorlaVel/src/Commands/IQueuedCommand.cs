// ReSharper disable once CheckNamespace
namespace lorlaVel.Commands
{
    /// <summary>
    /// A command that is also an entity, with settable Status, StatusMessage and RetryCount.
    /// </summary>
    public interface IQueuedCommand : ICommand, IEntity
    {
        CommandStatus Status { get; set; }
        string StatusMessage { get; set; }

        int RetryCount { get; set; }
    }
}
