/*
 * Describes a structured report for Logger.LogReport, which logs it at the report's EventType and
 * attaches it as the event's entity. A report holds titled sections, each a list of lines flagged
 * as error or not; the constructors start with empty lists and the Info level.
 */
using System.Collections.Generic;

namespace lorlaVel.Connectors
{
    public class ReportLine
    {
        public string Message { get; set; }
        public bool IsError { get; set; }
    }

    public class ReportSection
    {
        public string Title { get; set; }
        public IList<ReportLine> Lines { get; set; }
        public ReportSection()
        {
            Lines = new List<ReportLine>();
        }
    }

    public class ReportLogEvent
    {
        public LogEventType EventType { get; set; }
        public string ReportName { get; set; }
        public string ReportTitle { get; set; }
        public string ReportSummary { get; set; }
        public IList<ReportSection> Sections { get; set; }

        public ReportLogEvent()
        {
            EventType = LogEventType.Info;
            Sections = new List<ReportSection>();
        }
    }
}
