// ReSharper disable once CheckNamespace
namespace lorlaVel.Commands
{
    public enum CommandStatus
    {
        /// <summary>
        /// Pending has no explicit value, so it takes 0, the default.
        /// </summary>
        Pending,
        Succeeded      = 1,
        Failed         = 2,
        Reversed       = 3,
        Processing  = 4
    }
}
