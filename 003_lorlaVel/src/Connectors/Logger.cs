/*
 * Collects log events in memory from many threads and later uploads them in batches to a logging
 * service. Convenience methods build a LogEvent with the shared context id and the time since
 * construction, then pass it to Log. Log drops trace events unless tracing is on and enforces a
 * cap on stored events. SubmitLogsAsync drains the store in groups of 100, lowering the count
 * after each accepted post and returning the current group to the store if a post throws.
 */
using lorlaVel.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace lorlaVel.Connectors
{
    // All logs stored Server-side.

    public class Logger : ILogger
    {
        /// <summary>
        /// Upper bound on events held between submissions; Log rejects an event once _logCount
        /// would go past it.
        /// </summary>
        private const int MaxInMemoryLogs = 100000;
        private string _contextExternalId;
        private readonly ConcurrentBag<LogEvent> _logs;
        private readonly Stopwatch _stopwatch;
        /// <summary>
        /// Count of stored events, kept with Interlocked. Log raises it, and SubmitLogsAsync lowers
        /// it only after a batch is posted, so events put back after a failed post stay counted.
        /// </summary>
        private int _logCount;

        public bool TracingEnabled { get; set; }

        /// <summary>
        /// Returns the count of log items in memory
        /// </summary>
        public int Count { get { return _logCount; } }

        /// <summary>
        /// The first read creates a GUID, and later reads return that same GUID, also when two
        /// threads read it at once.
        /// </summary>
        public string ContextExternalId
        {
            // CompareExchange stores the new GUID only if the field is still null, so when two
            // threads race one GUID wins, both return it and the other GUID is discarded.
            get
            {
                // Lazy instantiated
                if (_contextExternalId == null)
                    Interlocked.CompareExchange(ref _contextExternalId, Guid.NewGuid().ToString(), null);
                return _contextExternalId;
            }
            set
            {
                // Setting null makes the next read generate a fresh GUID.
                _contextExternalId = value;
            }
        }

        public Logger()
        {
            TracingEnabled = false;
            _logs = new ConcurrentBag<LogEvent>();
            _stopwatch = new Stopwatch();
            _stopwatch.Start();
        }

        /// <summary>
        /// A null or empty URL is replaced by a built-in default before the base URI is built; each
        /// call creates a new client.
        /// </summary>
        private RestClient GetLoggerRestClient(string loggerServiceUrl)
        {
            if (string.IsNullOrEmpty(loggerServiceUrl))
            {
                loggerServiceUrl = "https://logging.example";
            }
            return new RestClient((HttpClient)null, lorlaVelService.GetBaseServiceUri(loggerServiceUrl));
        }

        /// <summary>
        /// The access key becomes a path segment, and SubmitLogsAsync appends "/Multiple" to this
        /// path.
        /// </summary>
        private static string GetLoggerResourceUri(string accessKey)
        {
            return $"api/v4/{accessKey}/Logger";
        }

        public void LogError(string message, params object[] values)
        {
            this.LogMessage(LogEventType.Error, message, values);
        }

        public void LogErrorEx(Exception ex, string message, params object[] values)
        {
            this.LogMessageEx(LogEventType.Error, ex, message, values);
        }

        public void LogWarning(string message, params object[] values)
        {
            this.LogMessage(LogEventType.Warning, message, values);
        }

        public void LogWarningEx(Exception ex, string message, params object[] values)
        {
            this.LogMessageEx(LogEventType.Warning, ex, message, values);
        }

        public void LogInfo(string message, params object[] values)
        {
            this.LogMessage(LogEventType.Info, message, values);
        }

        public void LogInfoEx(Exception ex, string message, params object[] values)
        {
            this.LogMessageEx(LogEventType.Info, ex, message, values);
        }

        public void LogTrace(string message, params object[] values)
        {
            // This check only skips formatting when tracing is off; Log would drop the Trace event
            // anyway.
            if (TracingEnabled)
                this.LogMessage(LogEventType.Trace, message, values);
        }

        /// <summary>
        /// Uses the caller's duration instead of the stopwatch time, and because the level is
        /// Trace, Log drops it unless TracingEnabled is set.
        /// </summary>
        public void LogPerformance(TimeSpan duration, string message, params object[] values)
        {
            this.LogMessage(LogEventType.Trace, duration, message, values);
        }

        public void LogEntity(string entityTypeName, object entity, string message, params object[] values)
        {
            // Built with the parameterless LogEvent constructor, so Created is the current UTC
            // time and the format is Text.
            var logEvent = new LogEvent
            {
                EventType = LogEventType.Info,
                ContextExternalId = ContextExternalId,
                Duration = _stopwatch.Elapsed,
                EntityTypeName = entityTypeName,
                EntityValue = entity
            };

            // Formatting only happens when values are given, so a message that contains braces but
            // has no values is stored as is instead of making string.Format throw.
            if (values != null && values.Length > 0)
                logEvent.Message = string.Format(message, values);
            else
                logEvent.Message = message;

            Log(logEvent);
        }

        public void LogReport(ReportLogEvent report, string reportSummary, params object[] values)
        {
            // The level comes from the report itself, and the report object travels as EntityValue
            // with its type name as EntityTypeName.
            var logEvent = new LogEvent
            {
                EventType = report.EventType,
                ContextExternalId = ContextExternalId,
                Duration = _stopwatch.Elapsed,
                EntityTypeName = typeof(ReportLogEvent).Name,
                EntityValue = report
            };

            if (values != null && values.Length > 0)
                logEvent.Message = string.Format(reportSummary, values);
            else
                logEvent.Message = reportSummary;

            Log(logEvent);
        }

        /// <summary>
        /// Events keep the ContextExternalId and Duration they already have; each one still passes
        /// through the trace filter and cap in Log.
        /// </summary>
        public void LogMultiple(IEnumerable<LogEvent> logEvents)
        {
            foreach (LogEvent e in logEvents)
                Log(e);
        }

        public void Log(LogEvent logEvent)
        {
            try
            {
                if (TracingEnabled || logEvent.EventType != LogEventType.Trace)
                {
                    // Incrementing before checking keeps concurrent callers from both slipping
                    // past the cap. For example, with 100000 stored, the next call gets 100001,
                    // rolls back to 100000 and drops the event.
                    if (Interlocked.Increment(ref _logCount) > MaxInMemoryLogs)
                    {
                        Trace.TraceWarning("Log ignored, in-memory log storage is full");
                        Interlocked.Decrement(ref _logCount);
                        return;
                    }
                    _logs.Add(logEvent);
                }
            }
            catch
            {
                // Any failure here, such as a null event, is written to Trace and does not reach
                // the caller.
                Trace.TraceError("Internal Error.  Unable to add log to collection.");
            }
        }

        public async Task SubmitLogsAsync(string loggingApiUrl, string accessKey, CancellationToken? token = null)
        {
            var restClient = GetLoggerRestClient(loggingApiUrl);
            string resourceUri = GetLoggerResourceUri(accessKey);
            List<LogEvent> submitLogs = new List<LogEvent>(100);
            try
            {
                // TryTake removes events from the bag, and ConcurrentBag keeps no ordering, so
                // batches need not follow the order of logging.
                while (_logs.TryTake(out var logEvent))
                {
                    submitLogs.Add(logEvent);
                    if (submitLogs.Count >= 100)
                    {
                        // A full batch is posted at once. For example, 250 stored events go out as
                        // 100, 100 and a final 50.
                        var request = new RestRequest<IList<LogEvent>>(resourceUri + "/Multiple", submitLogs);
                        var response = await restClient.PostAsync<IList<LogEvent>, ApiResponse>(request, token).ConfigureAwait(false);
                        // The count is lowered only after the post returns; the response body is
                        // not examined.
                        Interlocked.Add(ref _logCount, -submitLogs.Count);
                        submitLogs.Clear();
                    }
                }

                // Sends the remainder of fewer than 100 events.
                if (submitLogs.Count > 0)
                {
                    var request = new RestRequest<IList<LogEvent>>(resourceUri + "/Multiple", submitLogs);
                    var response = await restClient.PostAsync<IList<LogEvent>, ApiResponse>(request, token).ConfigureAwait(false);
                    Interlocked.Add(ref _logCount, -submitLogs.Count);
                }
            }
            catch (Exception)
            {
                // Only the batch being built or posted is put back. If the second of three posts
                // throws, the first 100 are already sent, 100 are re-added and 50 were never
                // taken.
                submitLogs.ForEach(l => { _logs.Add(l); });
            }
        }

        #region Implementation

        private void LogMessage(LogEventType logType, string message, params object[] values)
        {
            this.LogMessage(logType, _stopwatch.Elapsed, message, values);
        }

        private void LogMessage(LogEventType logType, TimeSpan duration, string message, params object[] values)
        {
            LogEvent logEvent = new LogEvent
            {
                EventType = logType,
                ContextExternalId = ContextExternalId,
                Duration = duration
            };

            if (values != null && values.Length > 0)
                logEvent.Message = string.Format(message, values);
            else
                logEvent.Message = message;

            // Save a work step (breadcrumb) call stack if this is an error
            if (logType == LogEventType.Critical || logType == LogEventType.Error || logType == LogEventType.CodeBug)
            {
                // Of the public methods, only LogError reaches this with one of these levels, so
                // warnings and info carry no stack.
                logEvent.Stack = new StackTrace().ToString();
            }
            this.Log(logEvent);
        }

        private void LogMessageEx(LogEventType logType, Exception ex, string message, params object[] values)
        {
            LogEvent logEvent = new LogEvent
            {
                EventType = logType,
                ContextExternalId = ContextExternalId,
                Duration = _stopwatch.Elapsed
            };

            if (values != null && values.Length > 0)
                logEvent.Message = string.Format(message, values);
            else
                logEvent.Message = message;

            // Walks the exception chain from outer to inner. Each level adds its type and message,
            // target site and source, then its call stack lines, so an exception wrapping one
            // inner exception yields two such blocks, outer first.
            List<string> messageDetail = new List<string>();
            while (ex != null)
            {
                messageDetail.Add(string.Format("Exception:  ({0}): {1}", ex.GetType().Name, ex.Message));
                messageDetail.Add(string.Format("  Target Site: {0}", ex.TargetSite));
                messageDetail.Add(string.Format("  Source: {0}", ex.Source));

                if (ex.StackTrace != null)
                {
                    messageDetail.Add("  CallStack:");
                    // Splitting on '\n' alone leaves any '\r' at the end of each line.
                    foreach (string stackLine in ex.StackTrace.Split('\n'))
                        messageDetail.Add(stackLine);
                }
                //next state
                ex = ex.InnerException;
            }
            // Replaces the empty list the constructor created.
            logEvent.MessageDetail = messageDetail;

            // Always save the call stack as a work step (breadcrumb) when an Exception is logged
            logEvent.Stack = new StackTrace().ToString();
            Log(logEvent);
        }

        #endregion
    }
}
