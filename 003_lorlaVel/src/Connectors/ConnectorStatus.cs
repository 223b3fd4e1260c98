// ReSharper disable once CheckNamespace
namespace lorlaVel.Connectors
{
    /// <summary>
    /// Seven states with implicit values 0 to 6; Ok, being 0, is the default.
    /// </summary>
    public enum ConnectorStatus
    {
        Ok,
        Busy,
        QuotaLimit,
        LockedOut,
        Stopped,
        Failed,
        Disabled
    }
}
