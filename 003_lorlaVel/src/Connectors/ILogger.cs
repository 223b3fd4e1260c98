/*
 * Contract for a logger that takes messages at info, warning, error, trace, performance, entity
 * and report level, each as a format string with params values and, in the Ex variants, an
 * exception. Log and LogMultiple accept prepared LogEvent objects. SubmitLogsAsync takes a logging
 * API URL, an access key and an optional cancellation token. ContextExternalId and TracingEnabled
 * are settable, and Count is read-only, with its meaning left to the implementation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace lorlaVel.Connectors
{
    public interface ILogger
    {
        void LogInfo(string message, params object[] values);
        void LogInfoEx(Exception ex, string message, params object[] values);

        void LogWarning(string message, params object[] values);
        void LogWarningEx(Exception ex, string message, params object[] values);

        void LogError(string message, params object[] values);
        void LogErrorEx(Exception ex, string message, params object[] values);

        void LogPerformance(TimeSpan duration, string message, params object[] values);
        void LogEntity(string entityTypeName, object entity, string message, params object[] values);
        void LogTrace(string message, params object[] values);
        void LogReport(ReportLogEvent report, string reportSummary, params object[] values);

        void Log(LogEvent logEvent);
        void LogMultiple(IEnumerable<LogEvent> logEvents);
        Task SubmitLogsAsync(string loggingApiUrl, string accessKey, CancellationToken? token = null);

        string ContextExternalId { get; set; }
        bool TracingEnabled { get; set; }

        int Count { get; }
    }
}
