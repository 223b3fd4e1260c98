namespace lorlaVel
{
    public interface ICommand : IEntity
    {
        /// <summary>
        /// The status
        /// </summary>
        CommandStatus Status { get; set; }
        /// <summary>
        /// The status message
        /// </summary>
        string StatusMessage { get; set; }
        /// <summary>
        /// Number of attempts made for this command; carried alongside Status and StatusMessage.
        /// </summary>
        int RetryCount { get; set; }

    }
}
