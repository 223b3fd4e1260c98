namespace lorlaVel.Connectors
{
    /// <summary>
    /// Response read back from a connector check-in. Each member documents itself, and nothing in
    /// this class enforces SecondsToDelay or NextSyncTime. Acting on SyncNow and
    /// ProcessRemoteCommands is left to the caller.
    /// </summary>
    public class ConnectorCheckinResponse
    {
        /// <summary>
        /// If this flag is set, the connector should execute a sync immediately
        /// </summary>
        public bool SyncNow { get; set; }

        /// <summary>
        /// The current status of the connector
        /// </summary>
        public ConnectorStatus Status { get; set; }

        /// <summary>
        /// The minimum wait time between syncs (in seconds)
        /// </summary>
        public int SecondsToDelay { get; set; }

        /// <summary>
        /// The starting time of the next sync to execute
        /// </summary>
        public System.DateTime? NextSyncTime { get; set; }

        /// <summary>
        /// Optional message from the Connectors service
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Set to "true" if the service wants the connector to connect to the Hub and process remote commands
        /// This value will be false(0) if the service does not care.  It will be true (1) if there are commands in the queue
        /// </summary>
        public bool ProcessRemoteCommands { get; set; }
    }
}
