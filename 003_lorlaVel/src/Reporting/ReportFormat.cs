/*
 * Lists report output formats, numbered 1 to 7.
 */
namespace lorlaVel.Reporting
{
    public enum ReportFormat
    {
        Html = 1,
        Excel = 2,
        CSV = 3,
        Tab = 4,
        PDF = 5,
        OData = 6,
        Custom = 7
    }
}
