namespace lorlaVel.Commands
{
    /// <summary>
    /// Base of the answers that a service gives to a command.
    /// </summary>
    public class CommandResponse
    {
    }
}
