/*
 * None through GridFileConnector take 0 to 3; ExternalBackofficeConnector is fixed at 10.
 */
namespace lorlaVel.Connectors
{
    public enum BackofficeConnectorType
    {
        None,
        GridDataSyncConnector,
        GridDatabaseConnector,
        GridFileConnector,
        ExternalBackofficeConnector = 10
    }
}
