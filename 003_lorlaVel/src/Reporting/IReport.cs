/*
 * Exposes a report's column definitions and a reference that identifies it.
 */
using System.Collections.Generic;

namespace lorlaVel.Reporting
{
    public interface IReport
    {
        IEnumerable<ReportColumnDefinition> GetColumns();
        ReportReference GetReportReference();
    }
}
