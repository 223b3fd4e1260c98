/*
 * Lists how a report is delivered, numbered from 1.
 */
namespace lorlaVel.Reporting
{
    public enum ReportDelivery
    {
        Url = 1,
        Email = 2,
        GridFileExport = 3,
        ExportProvider = 4
    }
}
