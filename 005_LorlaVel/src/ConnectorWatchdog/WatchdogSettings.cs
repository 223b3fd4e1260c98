using System;
using System.Configuration;
using LorlaVel.StoreConnector.Shared;

namespace LorlaVel.ConnectorWatchdog
{
    /// <summary>
    /// Watchdog behaviour, read from the appSettings of the watchdog's configuration file.  A
    /// missing or unreadable value falls back to its default, and numbers are kept within range.
    /// </summary>
    internal static class WatchdogSettings
    {
        /// <summary>The service whose health this watchdog is for.</summary>
        public static string ConnectorServiceName
        {
            // Any other service than the default is reported when stopped but never restarted.
            get { return GetString("ConnectorServiceName", ConnectorStateContract.DefaultConnectorServiceName); }
        }

        /// <summary>Executable name used only if Stop does not terminate the connector process.</summary>
        public static string ConnectorProcessName
        {
            get { return GetString("ConnectorProcessName", "LorlaVel.RMHStoreConnector"); }
        }

        /// <summary>How often to check.</summary>
        public static int CheckIntervalSeconds
        {
            get { return GetInt("CheckIntervalSeconds", 60, 10, 3600); }
        }

        /// <summary>How old the connector's heartbeat may be before a <i>Running</i> service is
        /// treated as not doing its job.</summary>
        public static int ConnectorHeartbeatStaleMinutes
        {
            get { return GetInt("ConnectorHeartbeatStaleMinutes", 20, 2, 1440); }
        }

        /// <summary>The most restarts in any rolling 24 hours.  Zero means report only, never
        /// restart.</summary>
        public static int MaxRestartsPerDay
        {
            get { return GetInt("MaxRestartsPerDay", 4, 0, 50); }
        }

        /// <summary>
        /// Used for each wait in a restart: up to this long for Stopped, again for Running, plus 30
        /// seconds if a process is ended. At the maximum of 600 that is over 20 minutes, past the
        /// default SelfStallTimeoutMinutes of 10.
        /// </summary>
        public static int ServiceControlTimeoutSeconds
        {
            get { return GetInt("ServiceControlTimeoutSeconds", 60, 10, 600); }
        }

        /// <summary>Sets the watchdog's own service to restart on failure, and to delayed
        /// automatic start, when it starts.</summary>
        public static bool AutoConfigureRecovery
        {
            get { return GetBool("AutoConfigureRecovery", true); }
        }

        /// <summary>
        /// How long the connector may lie <i>Stopped</i> with no stop requested before restarting it,
        /// leaving Windows' own restart actions for the service time to act first.
        ///
        /// <para><c>0</c> restarts on the first check that sees the stop.</para>
        /// </summary>
        public static int DeferToWindowsRecoveryMinutes
        {
            get { return GetInt("DeferToWindowsRecoveryMinutes", 6, 0, 120); }
        }

        /// <summary>
        /// How long the connector may stay in a <i>transitional</i> state before the watchdog ends
        /// its process.  Zero waits forever.
        /// </summary>
        public static int PendingStateTimeoutMinutes
        {
            get { return GetInt("PendingStateTimeoutMinutes", 10, 0, 120); }
        }

        /// <summary>
        /// Minutes after the machine started during which nothing is restarted, however the
        /// connector is found.  <c>0</c> turns this off.
        /// </summary>
        public static int StartupGraceMinutes
        {
            get { return GetInt("StartupGraceMinutes", 30, 0, 240); }
        }

        /// <summary>
        /// Ends the process if a check has been <i>running</i> for longer than this, measured by
        /// the timer rather than from inside the check - so it can see a check that is hung
        /// rather than failing.  <c>0</c> disables the check.
        /// </summary>
        public static int SelfStallTimeoutMinutes
        {
            get { return GetInt("SelfStallTimeoutMinutes", 10, 0, 1440); }
        }

        /// <summary>
        /// Values are trimmed. An empty value falls back to the default, but a value of only spaces
        /// comes back as an empty string.
        /// </summary>
        private static string GetString(string key, string fallback)
        {
            try
            {
                // Read on every access, but ConfigurationManager loads the file once per process,
                // so an edit takes effect only after the watchdog restarts.
                string value = ConfigurationManager.AppSettings[key];
                return string.IsNullOrEmpty(value) ? fallback : value.Trim();
            }
            catch
            {
                return fallback;
            }
        }

        /// <summary>
        /// Out-of-range values are clamped rather than rejected. Example: CheckIntervalSeconds of 5
        /// gives 10, 9999 gives 3600, and "abc" or a missing key gives the default 60.
        /// </summary>
        private static int GetInt(string key, int fallback, int minimum, int maximum)
        {
            try
            {
                int value;
                if (!int.TryParse(ConfigurationManager.AppSettings[key], out value))
                    return fallback;
                if (value < minimum) return minimum;
                if (value > maximum) return maximum;
                return value;
            }
            catch
            {
                return fallback;
            }
        }

        /// <summary>
        /// bool.TryParse accepts only true or false, in any case. "1" or "yes" falls back to the
        /// default.
        /// </summary>
        private static bool GetBool(string key, bool fallback)
        {
            try
            {
                bool value;
                return bool.TryParse(ConfigurationManager.AppSettings[key], out value) ? value : fallback;
            }
            catch
            {
                return fallback;
            }
        }
    }
}
