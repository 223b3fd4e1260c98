using System;
using System.IO;
using System.Threading.Tasks;
using lorlaVel.Connectors;

namespace RMHExtension.Helpers
{
    /// <summary>
    /// Holds the per-transaction report being built and the local log settings; all state is static
    /// and shared.
    /// </summary>
    public static class ReportLogHelper
    {
        public static ReportLogEvent LogReport = new ReportLogEvent();
        public static ReportSection Sections = new ReportSection();
        public static System.Collections.Generic.List<ReportLine> Lines = new System.Collections.Generic.List<ReportLine>();

        /// <summary>
        /// Logger shared for this DLL's outbound calls. Its errors bypass
        /// LocalDiagnosticsEnabled by design (see EchoingLogger).
        /// </summary>
        public static EchoingLogger Logger = new EchoingLogger();

        /// <summary>
        /// Local diagnostic lines are NOT written unless this is true.
        /// </summary>
        public static bool LocalDiagnosticsEnabled = false;

        /// <summary>%ProgramData%\lorlaVel\Logs\RMHExtension.log</summary>
        public static string LocalLogPath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
            Path.Combine("lorlaVel", Path.Combine("Logs", "RMHExtension.log")));

        /// <summary>
        /// ALWAYS writes to the local log, no matter what - real failures
        /// (API errors, exceptions) that support needs regardless of whether
        /// local debug logs are enabled.
        /// </summary>
        public static void LogAlways(string message)
        {
            WriteLocal(message);
        }

        /// <summary>
        /// Diagnostic line - only written when LocalDiagnosticsEnabled.
        /// </summary>
        public static void LogLocal(string message)
        {
            // Only INFO lines pass through here; errors and warnings go through LogAlways.
            if (!LocalDiagnosticsEnabled)
            {
                return;
            }

            WriteLocal(message);
        }

        private static void WriteLocal(string message)
        {
            try
            {
                var path = LocalLogPath;
                var dir = Path.GetDirectoryName(path);

                // Creating the folder first keeps the first write on a fresh machine from failing.
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // Each call opens and appends, so lines survive a crash but many lines cost many
                // file opens.
                File.AppendAllText(path,
                    $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff}  {message}{Environment.NewLine}");
            }
            catch
            {
                // A broken log write must never break POS processing.
            }
        }

        public static async Task SubmitLogsAsync(int transactionNumber)
        {
            try
            {
                LogReport = new ReportLogEvent
                {
                    EventType = LogEventType.Error,
                    ReportName =
                        $"Procesing -  RMH POS Transaction with lorlaVel loyalty for Transaction Number ={transactionNumber} ",
                    ReportTitle = "RMH POS"
                };
                // Attaches the collected lines to the single section sent with this report.
                Sections.Lines = Lines;

                var sec = new System.Collections.Generic.List<ReportSection>();
                sec.Add(Sections);
                LogReport.Sections = sec;

                var configHelper = ConfigurationHelper.Instance;
                // ServiceUrls or configHelper being null throws here and is swallowed, so the
                // report is dropped.
                await Logger.SubmitLogsAsync(ServiceURLHelper.ServiceUrls.LoggingApiUrl, configHelper.ACCESS_KEY)
                    .ConfigureAwait(false);
            }
            catch
            {
                // Swallow: submitting the log must never interfere with POS transaction processing.
            }
            finally
            {
                // Always start the next transaction with a clean report, even when the
                // flush above failed.
                LogReport = new ReportLogEvent();
                Sections = new ReportSection();
                Lines = new System.Collections.Generic.List<ReportLine>();
                // A fresh logger also drops any buffered lines that failed to send.
                Logger = new EchoingLogger();
            }
        }
    }
}
