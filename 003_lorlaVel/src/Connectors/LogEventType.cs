// ReSharper disable once CheckNamespace

namespace lorlaVel.Connectors
{
    /// <summary>
    /// Defines the log event types.
    /// </summary>
    public enum LogEventType : int
    {
        /// <summary>
        /// Undefined.
        /// </summary>
        Undefined = 0,
        /// Critical.
        Critical = 1,
        /// Error
        Error = 2,
        /// Warning
        Warning = 3,
        /// Event
        Event = 4,
        /// Information
        Info = 5,
        /// Bug in the code.
        CodeBug = 6,
        /// Security
        Security = 7,
        /// System start.
        Start = 10,
        /// System stop.
        Stop = 11,
        /// System suspend.
        Suspend = 12,
        /// System resume
        Resume = 13,
        /// Trace
        Trace = 20,
        /// Informational, Performance tracking
        Performance = 30
    }
}
