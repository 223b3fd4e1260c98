namespace lorlaVel.Entities
{
    /// <summary>
    /// Both is 3, like lorlaVel | External, but Transaction (4) is a separate value.
    /// </summary>
    public enum SyncMaster
    {
        None = 0,
        lorlaVel = 1,
        External = 2,
        Both = 3,
        Transaction = 4
    }
}
