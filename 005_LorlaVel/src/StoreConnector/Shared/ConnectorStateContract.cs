using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace LorlaVel.StoreConnector.Shared
{
    // The connector<->watchdog contract, in one place.  The watchdog is its own service,
    // separate from the connector, so this is the only way the two programs agree on a path
    // or a meaning.
    internal static class ConnectorStateContract
    {
        // The names the services install as by default.
        public const string DefaultConnectorServiceName = "LorlaVel.RMHStoreConnector";
        public const string DefaultWatchdogServiceName = "LorlaVel.ConnectorWatchdog";

        // The two services keep their memory in a folder both can read and write, under
        // ProgramData so neither of them is the one who owns it.
        public static string StateFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"LorlaVel\StoreConnector");

        private const string ConnectorHeartbeatFileName = "heartbeat.txt";
        private const string ConnectorStopMarkerFileName = "stop-requested.marker";
        private const string WatchdogHeartbeatFileName = "watchdog-heartbeat.txt";
        private const string WatchdogStopMarkerFileName = "watchdog-stop-requested.marker";
        private const string WatchdogRestartsFileName = "watchdog-restarts.txt";

        // Where a state file that cannot be written is reported to - see ReportWriteFailure.
        // A delegate rather than a log, so each service can hand in its own.  Null to report
        // nothing.
        public static Action<string> ReportProblem { get; set; }

        // Each path is reported only once, so a write that keeps failing does not flood the
        // log with the same message.
        private static readonly HashSet<string> ReportedPaths = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        private static void ReportWriteFailure(string path, Exception ex)
        {
            try
            {
                lock (ReportedPaths)
                {
                    // The path is recorded even when ReportProblem is null, so a failure met
                    // before a reporter is set is never reported for that path. Paths differing
                    // only in case count as one.
                    if (!ReportedPaths.Add(path))
                    {
                        return;
                    }
                }

                // Read once, so the delegate checked for null is the one invoked, even if another
                // thread changes ReportProblem meanwhile.
                var report = ReportProblem;
                report?.Invoke($"Could not write '{path}'.  The watchdog and the connector use that file to tell each other what has happened, so while it cannot be written a deliberate stop may be taken for a crash.  Usually the service does not have write access to '{StateFolder}' - check the account it runs under.{Environment.NewLine}{ex}");
            }
            catch
            {
                // Reporting a problem must never throw one - this runs inside a catch already.
            }
        }
        /// <summary>
        /// Built on each access from StateFolder, so both services resolve the same file names.
        /// </summary>
        public static string ConnectorHeartbeatPath => Path.Combine(StateFolder, ConnectorHeartbeatFileName);
        public static string ConnectorStopMarkerPath => Path.Combine(StateFolder, ConnectorStopMarkerFileName);
        public static string WatchdogHeartbeatPath => Path.Combine(StateFolder, WatchdogHeartbeatFileName);
        public static string WatchdogStopMarkerPath => Path.Combine(StateFolder, WatchdogStopMarkerFileName);
        public static string WatchdogRestartsPath => Path.Combine(StateFolder, WatchdogRestartsFileName);

        public static void WriteStopMarker(string path, StopKind kind, string reason)
        {
            try
            {
                // Creates the folder if missing and does nothing if it exists, so the first write
                // on a fresh machine succeeds.
                Directory.CreateDirectory(StateFolder);
                File.WriteAllText(path, DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) + Environment.NewLine + kind + Environment.NewLine + reason);
            }
            catch (Exception ex)
            {
                ReportWriteFailure(path, ex);
            }
        }

        // The file's last-write time rather than whatever the date in it says.
        public static DateTime? ReadStopMarkerTime(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return null;
                }

                return File.GetLastWriteTimeUtc(path);
            }
            catch
            {
                // A marker that cannot be read is treated as no marker at all.
                return null;
            }
        }

        // A partial, empty or corrupt marker is an ordinary thing to meet, not an exceptional
        // one: line 2 holds the stop kind, and anything unparseable there leaves it at
        // Operator.  The kind is matched case-insensitively and trimmed.
        public static bool TryReadStopMarker(string path, out StopKind kind, out string detail)
        {
            // Out values are set before the try, so every return, including from the catch, hands
            // back Operator and empty detail unless the read got further.
            kind = StopKind.Operator;
            detail = string.Empty;
            try
            {
                if (!File.Exists(path))
                {
                    return false;
                }

                var lines = File.ReadAllLines(path);
                detail = string.Join(Environment.NewLine, lines);
                if (lines.Length >= 2 && TryParseStopKind(lines[1], out var parsed))
                {
                    kind = parsed;
                }
                return true;
            }
            catch
            {
                // Reached only after the file was found to exist, so a marker that cannot be read
                // still counts as a stop, with kind Operator and whatever detail was set before
                // the failure.
                return true;
            }
        }

        private static bool TryParseStopKind(string value, out StopKind kind)
        {
            kind = StopKind.Operator;
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            value = value.Trim();
            if (string.Equals(value, StopKind.MachineShutdown.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                kind = StopKind.MachineShutdown;
                return true;
            }

            if (string.Equals(value, StopKind.Watchdog.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                kind = StopKind.Watchdog;
                return true;
            }

            if (string.Equals(value, StopKind.Operator.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                kind = StopKind.Operator;
                return true;
            }

            return false;
        }

        public static void DeleteStopMarker(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch
            {
                // A marker that cannot be deleted is left in place.
            }
        }

        public static void WriteHeartbeat(string path)
        {
            try
            {
                Directory.CreateDirectory(StateFolder);
                File.WriteAllText(path, DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                ReportWriteFailure(path, ex);
            }
        }

        // The date written into the file, parsed with DateTimeStyles.RoundtripKind and
        // returned as UTC; if it cannot be parsed, the file's own last-write time instead.
        public static DateTime? ReadHeartbeat(string path)
        {
            try
            {
                if (!File.Exists(path))
                {
                    return null;
                }

                var text = File.ReadAllText(path).Trim();
                // The "o" form ends in Z, so RoundtripKind gives a UTC value and ToUniversalTime
                // leaves it as is. A time with no zone is taken as local and converted.
                if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var value))
                {
                    return value.ToUniversalTime();
                }

                // Text that is not a date, for example an empty file, still says when it was last
                // touched.
                return File.GetLastWriteTimeUtc(path);
            }
            catch
            {
                // A heartbeat that cannot be read is treated as no heartbeat at all.
                return null;
            }
        }

        /// <summary>
        /// Members are written to the marker by name and read back by name, so renaming one makes
        /// existing markers of that kind read as Operator.
        /// </summary>
        public enum StopKind
        {
            Operator,
            MachineShutdown,
            Watchdog
        }
    }
}
