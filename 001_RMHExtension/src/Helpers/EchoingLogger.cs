/*
 * Wraps a connector Logger so each line is both buffered for later submission and written to the
 * local log file through ReportLogHelper. Errors and warnings go through LogAlways and are written
 * regardless of settings, while info lines go through LogLocal and reach the file only when local
 * diagnostics are enabled.
 */
using System.Threading.Tasks;
using lorlaVel.Connectors;

namespace RMHExtension.Helpers
{
    /// <summary>
    /// Buffers Logger lines (-> POST .../logs) AND mirrors each one to the
    /// local log file.
    /// </summary>
    public sealed class EchoingLogger
    {
        private readonly Logger _inner = new Logger();

        // The underlying Logger this wrapper buffers into.
        public Logger Inner => _inner;

        public void LogError(string message)
        {
            ReportLogHelper.LogAlways("ERROR  " + message);
            _inner.LogError(message);
        }

        public void LogErrorEx(System.Exception ex, string message)
        {
            // The exception's full text follows the message on a new line, so the stack trace
            // lands in the local file.
            ReportLogHelper.LogAlways($"ERROR  {message}{System.Environment.NewLine}{ex}");
            _inner.LogErrorEx(ex, message);
        }

        public void LogWarning(string message)
        {
            ReportLogHelper.LogAlways("WARN   " + message);
            _inner.LogWarning(message);
        }

        public void LogInfo(string message)
        {
            ReportLogHelper.LogLocal("INFO   " + message);
            _inner.LogInfo(message);
        }

        public Task SubmitLogsAsync(string url, string accessKey)
        {
            // Submission is handed to the inner Logger; nothing is written locally here.
            return _inner.SubmitLogsAsync(url, accessKey);
        }
    }
}
