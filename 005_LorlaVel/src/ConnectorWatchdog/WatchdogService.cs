using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using LorlaVel.StoreConnector.Shared;
using Microsoft.Win32;
using Timer = System.Timers.Timer;

namespace LorlaVel.ConnectorWatchdog
{
    /// <summary>
    /// Watches the RMH Store Connector service and starts it again if it has gone, or is no
    /// longer doing what it does.
    ///
    /// <para>It covers the cases the connector cannot report on its own: the service is Stopped
    /// with no stop requested (a crash, a kill, a refusal to start), it is stuck starting or
    /// stopping, or it is Running but its sync loop has stopped finishing.  Restarts are limited
    /// per rolling 24 hours, nothing is restarted while the machine is still starting, and
    /// Windows' own recovery actions are given time to act first.</para>
    /// </summary>
    internal sealed class WatchdogService : ServiceBase
    {
        public const string EventLogSource = ConnectorStateContract.DefaultWatchdogServiceName;

        /// <summary>The only connector service that records whether a stop was requested.</summary>
        private const string ConnectorServiceName = ConnectorStateContract.DefaultConnectorServiceName;

        /// <summary>
        /// These IDs are also the keys WriteEventLogThrottled throttles by, so messages sharing an
        /// ID share one 12 hour silence.
        /// </summary>
        private const int EventStarted = 9001;
        private const int EventRestarted = 9002;
        private const int EventConnectorDeliberatelyDown = 9003;
        private const int EventRestartCapReached = 9004;
        private const int EventRestartFailed = 9005;
        private const int EventConnectorNotInstalled = 9006;
        private const int EventStopped = 9007;
        private const int EventSelfStalled = 9008;
        private const int EventCheckFailed = 9009;
        private const int EventStartupGrace = 9011;
        private const int EventUnsupportedConnector = 9012;
        private const int EventStuckPending = 9013;
        private const int EventDeferringToWindows = 9014;

        /// <summary>The exit code used when the process ends itself because a check has stalled.</summary>
        private const int ExitCodeSelfStalled = 111;

        /// <summary>How long a throttled event is suppressed after it was last written.</summary>
        private static readonly TimeSpan ReportInterval = TimeSpan.FromHours(12);

        /// <summary>
        /// Maps an event ID to the UTC time it was last written. It is only touched under its own
        /// lock.
        /// </summary>
        private readonly Dictionary<int, DateTime> _lastReported = new Dictionary<int, DateTime>();
        private Timer _timer;
        /// <summary>
        /// This is 1 while a check runs and 0 otherwise. It is changed only through Interlocked, so
        /// two timer threads cannot both find it 0.
        /// </summary>
        private int _checkInProgress;

        /// <summary>
        /// Milliseconds since Windows started, as a 64 bit count that does not wrap the way
        /// <see cref="Environment.TickCount"/> does.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern ulong GetTickCount64();

        /// <summary>
        /// When a check began, as UTC ticks; zero while none is running.  Read by the timer itself,
        /// because if <see cref="RunCheck"/> is <i>hung</i> rather than failing, its own
        /// try/finally never runs and the flag above stays set.
        /// </summary>
        private long _checkStartedTicks;
        /// <summary>When the connector was first seen <see cref="ServiceControllerStatus.StartPending"/>
        /// or <see cref="ServiceControllerStatus.StopPending"/> in a row; reset to the default when
        /// it reaches either settled state.</summary>
        private DateTime _pendingSince;
        /// <summary>
        /// When the connector was first seen <see cref="ServiceControllerStatus.Stopped"/> with no
        /// stop requested, in a row; reset to the default when it is found <see cref="ServiceControllerStatus.Running"/>.
        /// </summary>
        private DateTime _downSince;
        /// <summary>Guards against calling <see cref="Environment.Exit"/> more than once.</summary>
        private int _exiting;

        public WatchdogService()
        {
            // This is also the name used in the sc.exe commands and the registry path in
            // ConfigureRecoveryActions, so it has to match the name the service is installed
            // under.
            ServiceName = EventLogSource;

            // Problems the shared state files run into are reported to this service's event log.
            ConnectorStateContract.ReportProblem = message =>
                WriteEventLog(EventCheckFailed, message, EventLogEntryType.Warning);
            // Without this Windows never calls OnShutdown, and a machine shutdown would leave no
            // MachineShutdown stop marker.
            CanShutdown = true;
        }

        protected override void OnStart(string[] args)
        {
            // A stop recorded by a previous run of the watchdog does not apply to this one.
            ConnectorStateContract.DeleteStopMarker(ConnectorStateContract.WatchdogStopMarkerPath);

            int intervalSeconds = WatchdogSettings.CheckIntervalSeconds;

            WriteEventLog(EventStarted,
                "Watchdog started." + Environment.NewLine
                + "Watching service: " + WatchdogSettings.ConnectorServiceName + Environment.NewLine
                + "Checking every " + intervalSeconds.ToString(CultureInfo.InvariantCulture) + " seconds." + Environment.NewLine
                + "Restarting it at most " + WatchdogSettings.MaxRestartsPerDay.ToString(CultureInfo.InvariantCulture)
                + " times in a rolling 24 hours." + Environment.NewLine
                + "Treating its heartbeat as stale after " + WatchdogSettings.ConnectorHeartbeatStaleMinutes.ToString(CultureInfo.InvariantCulture) + " minutes.",
                EventLogEntryType.Information);

            // Queued to the thread pool because each sc.exe call may take up to 30 seconds, and
            // OnStart has to return to the Service Control Manager within its start timeout.
            if (WatchdogSettings.AutoConfigureRecovery)
                ThreadPool.QueueUserWorkItem(delegate { ConfigureRecoveryActions(); });

            // Seconds to milliseconds: the default 60 gives 60000 and the maximum 3600 gives
            // 3600000. Elapsed is raised on pool threads, so with AutoReset a slow check can
            // overlap the next tick.
            _timer = new Timer(intervalSeconds * 1000.0);
            _timer.Elapsed += delegate { Tick(); };
            _timer.AutoReset = true;
            _timer.Start();

            // Reported at once - the first check is a whole interval away.
            ConnectorStateContract.WriteHeartbeat(ConnectorStateContract.WatchdogHeartbeatPath);
        }

        protected override void OnStop()
        {
            // Recorded as a stop that was asked for.
            ConnectorStateContract.WriteStopMarker(ConnectorStateContract.WatchdogStopMarkerPath,
                ConnectorStateContract.StopKind.Operator,
                "Stop requested through the Service Control Manager.");

            // Stop only prevents further ticks; a check already running is not waited for.
            StopTimer();

            // A warning, because while it is stopped nothing watches the connector.
            WriteEventLog(EventStopped,
                "Watchdog stopped because it was asked to.  The connector is no longer being watched by it, though the connector's own recovery actions are unaffected.",
                EventLogEntryType.Warning);
        }

        protected override void OnShutdown()
        {
            ConnectorStateContract.WriteStopMarker(ConnectorStateContract.WatchdogStopMarkerPath,
                ConnectorStateContract.StopKind.MachineShutdown,
                "The machine is shutting down.");
            StopTimer();
            base.OnShutdown();
        }

        private void StopTimer()
        {
            try
            {
                if (_timer != null)
                    _timer.Stop();
            }
            catch
            {
                // Stopping a timer that has never run is not an error.
            }
        }

        // --- the check ---------------------------------------------------------------------

        private void Tick()
        {
            // Checked on every tick, *before* the re-entrancy guard below: when a check is hung,
            // that guard is what keeps a second check from piling up behind it, so it is also what
            // disables this - which is the one case this exists for.
            CheckSelfStall();

            // A tick that arrives while the last one is still working is dropped rather than
            // queued.  Checks are independent, and a backlog of them only delays noticing that the
            // connector is down by the amount of the backlog.
            if (Interlocked.CompareExchange(ref _checkInProgress, 1, 0) != 0)
                return;

            // Set only after the guard is won, so CheckSelfStall always times the check that holds
            // the guard.
            Interlocked.Exchange(ref _checkStartedTicks, DateTime.UtcNow.Ticks);

            try
            {
                RunCheck();
            }
            catch (Exception ex)
            {
                // A failure in one check must not be what takes the watchdog down.
                WriteEventLogThrottled(EventCheckFailed,
                    "The watchdog check failed: " + ex,
                    EventLogEntryType.Warning);
            }
            finally
            {
                // Cleared before the guard is released. In the other order, a new check could
                // record its start between these two lines and have it wiped here, leaving that
                // check invisible to CheckSelfStall.
                Interlocked.Exchange(ref _checkStartedTicks, 0L);
                Interlocked.Exchange(ref _checkInProgress, 0);
                // The watchdog's own heartbeat, written after every check.
                ConnectorStateContract.WriteHeartbeat(ConnectorStateContract.WatchdogHeartbeatPath);
            }
        }

        /// <summary>
        /// Calls <see cref="FailFast"/> if <see cref="RunCheck"/> has been running too long.  Every
        /// step of a check is already bounded, so this is only reached when something has
        /// blocked - and in that case ending the process is the best remaining option, because the
        /// alternative is a watchdog that has quietly stopped watching while its services say Running.
        /// </summary>
        private void CheckSelfStall()
        {
            int selfStallTimeoutMinutes = WatchdogSettings.SelfStallTimeoutMinutes;
            if (selfStallTimeoutMinutes <= 0)
                return;

            // Zero means no check is running. DateTime.UtcNow.Ticks is never zero, so a real start
            // cannot be mistaken for it.
            long started = Interlocked.Read(ref _checkStartedTicks);
            if (started == 0)
                return;

            // Example: with a 60 second interval and the default 10 minute limit, a check hung
            // since 10:00:30 is caught by the first tick at or after 10:10:30.
            TimeSpan elapsed = DateTime.UtcNow - new DateTime(started, DateTimeKind.Utc);
            if (elapsed.TotalMinutes < selfStallTimeoutMinutes)
                return;

            FailFast(ExitCodeSelfStalled,
                string.Format(CultureInfo.InvariantCulture,
                    "A watchdog check has been running for {0:F0} minutes, past the {1} minute limit.  " +
                    "Every step of a check is bounded, so this should not happen; the process is " +
                    "being ended rather than left sitting as a watchdog that has quietly stopped watching.",
                    elapsed.TotalMinutes, selfStallTimeoutMinutes));
        }

        /// <summary>
        /// Ends the process, recording why.
        /// </summary>
        private void FailFast(int exitCode, string reason)
        {
            // Only the first caller gets through. Ending the process without reporting Stopped is
            // seen by the Service Control Manager as a failure, which the restart actions set in
            // ConfigureRecoveryActions answer.
            if (Interlocked.Exchange(ref _exiting, 1) != 0)
                return;

            // Always, rather than throttled: it happens at most once per process.
            WriteEventLog(EventSelfStalled, reason + Environment.NewLine + Environment.NewLine
                + "Ending the process with exit code " + exitCode.ToString(CultureInfo.InvariantCulture) + ".",
                EventLogEntryType.Error);

            // Environment.Exit rather than Stop: Stop could block on the very thing that hung.
            Environment.Exit(exitCode);
        }

        private void RunCheck()
        {
            // Nothing is restarted while the machine is still starting.
            int startupGraceMinutes = WatchdogSettings.StartupGraceMinutes;
            if (startupGraceMinutes > 0)
            {
                // GetTickCount64 counts milliseconds since Windows started. Example: 720000 is 12
                // minutes, under the default 30, so the check ends here without touching the down
                // or pending clocks.
                TimeSpan up = TimeSpan.FromMilliseconds(GetTickCount64());
                if (up.TotalMinutes < startupGraceMinutes)
                {
                    WriteEventLogThrottled(EventStartupGrace,
                        string.Format(CultureInfo.InvariantCulture,
                            "This machine started {0:F0} minutes ago.  Nothing is restarted until it has " +
                            "been up {1} minutes, so a connector that is still waiting on its delayed start " +
                            "is left to make it.  Watching resumes on its own after that.",
                            up.TotalMinutes, startupGraceMinutes),
                        EventLogEntryType.Information);
                    return;
                }
            }

            string serviceName = WatchdogSettings.ConnectorServiceName;

            // Disposed when the check ends; CheckRunningConnector and Restart use it only inside
            // this block.
            using (ServiceController controller = TryOpenService(serviceName))
            {
                // TryOpenService returns null for any failure to open or query the service, not
                // only for a missing one.
                if (controller == null)
                {
                    WriteEventLogThrottled(EventConnectorNotInstalled,
                        "There is no service named '" + serviceName + "' on this machine, so there is nothing to watch.  " +
                        "Correct ConnectorServiceName in the watchdog's configuration file, or remove this service if the connector has been uninstalled.",
                        EventLogEntryType.Warning);
                    return;
                }

                // Read once, and every branch below acts on this snapshot; Restart refreshes it
                // before relying on the status again.
                ServiceControllerStatus status = controller.Status;

                // Anything but one of the two *transitional* states ends the "how long has this
                // been stuck" clock.
                if (status == ServiceControllerStatus.Running || status == ServiceControllerStatus.Stopped)
                    _pendingSince = default(DateTime);

                // Likewise for how long it has been down, but only on Running, not on Stopped -
                // because Stopped is what we are computing it *for*, and resetting it there would
                // mean DeferToWindowsRecoveryMinutes started over on every tick and was never reached.
                if (status == ServiceControllerStatus.Running)
                    _downSince = default(DateTime);

                ConnectorStateContract.StopKind lastStopKind;
                string lastStopReason;
                bool stopMarkerExists = ConnectorStateContract.TryReadStopMarker(
                    ConnectorStateContract.ConnectorStopMarkerPath,
                    out lastStopKind, out lastStopReason);

                // A stop marker counts only if it was written since the machine last started, and
                // the stop counts as deliberate only if an operator asked for it.
                DateTime? stopMarkerWritten = ConnectorStateContract.ReadStopMarkerTime(ConnectorStateContract.ConnectorStopMarkerPath);
                // The boot time is now minus the time since Windows started. Example: at 12:00 UTC
                // after 90 minutes up, a marker written at 10:15 UTC predates this boot and is
                // ignored.
                bool stopMarkerCurrent = stopMarkerExists
                    && stopMarkerWritten.HasValue
                    && stopMarkerWritten.Value > DateTime.UtcNow - TimeSpan.FromMilliseconds(GetTickCount64());

                // Markers of kind Watchdog, which Restart writes, or MachineShutdown never count
                // as deliberate, so those stops are restarted.
                bool deliberateStop = stopMarkerExists && stopMarkerCurrent
                    && lastStopKind == ConnectorStateContract.StopKind.Operator;

                if (status == ServiceControllerStatus.Running)
                {
                    CheckRunningConnector(controller);
                    return;
                }

                if (status == ServiceControllerStatus.Stopped)
                {
                    if (deliberateStop)
                    {
                        WriteEventLogThrottled(EventConnectorDeliberatelyDown,
                            "The connector is stopped and a stop was requested, so it is being left alone." + Environment.NewLine
                            + Environment.NewLine + lastStopReason,
                            EventLogEntryType.Information);
                        return;
                    }

                    // Only the connector this was written for records whether a stop was asked
                    // for, so any other service found stopped is reported rather than restarted.
                    if (!ConnectorServiceName.Equals(serviceName, StringComparison.OrdinalIgnoreCase))
                    {
                        WriteEventLogThrottled(EventUnsupportedConnector,
                            "'" + serviceName + "' is stopped, but it is not the RMH Store Connector and " +
                            "does not report whether a stop was asked for.  Nothing is being restarted, because this service " +
                            "cannot tell a crash from an operator stopping it on purpose." + Environment.NewLine + Environment.NewLine +
                            "Point ConnectorServiceName at " + ConnectorServiceName + ", or start this connector by hand.",
                            EventLogEntryType.Warning);
                        return;
                    }

                    // Measured from the first check that saw it stopped, not from when it stopped,
                    // so the real downtime can be up to one check interval longer.
                    if (_downSince == default(DateTime)) _downSince = DateTime.UtcNow;
                    TimeSpan downFor = DateTime.UtcNow - _downSince;

                    int deferMinutes = WatchdogSettings.DeferToWindowsRecoveryMinutes;
                    // Example: with a 6 minute deferral and a 60 second interval, a connector
                    // first seen stopped at 10:00 is restarted by the first check at or after
                    // 10:06.
                    if (deferMinutes > 0 && downFor.TotalMinutes < deferMinutes)
                    {
                        WriteEventLogThrottled(EventDeferringToWindows,
                            string.Format(CultureInfo.InvariantCulture,
                                "The connector has been stopped for {0:F0} minutes with no stop requested.  Windows " +
                                "restarts a failed service after one, two and five minutes, so nothing is done here " +
                                "until it has been down {1} minutes and Windows has clearly not brought it back.",
                                downFor.TotalMinutes, deferMinutes),
                            EventLogEntryType.Information);
                        return;
                    }

                    Restart(controller,
                        "The connector is stopped and no stop was requested" + (stopMarkerExists
                        ? " by an operator (the last stop was: " + lastStopKind + ")"
                        : "") + ".");
                    // Cleared whatever Restart achieved, so after a start that fails the full
                    // deferral runs again before the next attempt.
                    _downSince = default(DateTime);
                    return;
                }

                // This is reached for every status other than Running and Stopped, including
                // Paused, PausePending and ContinuePending, not only StartPending and StopPending.
                if (_pendingSince == default(DateTime))
                    _pendingSince = DateTime.UtcNow;

                TimeSpan pending = DateTime.UtcNow - _pendingSince;
                int pendingTimeoutMinutes = WatchdogSettings.PendingStateTimeoutMinutes;

                if (pendingTimeoutMinutes > 0 && pending.TotalMinutes >= pendingTimeoutMinutes)
                {
                    // Stuck starting or stopping for too long: its process is ended.
                    WriteEventLogThrottled(EventStuckPending,
                        string.Format(CultureInfo.InvariantCulture,
                            "The connector has been {0} for {1:F0} minutes, past the {2} minute limit.  " +
                            "Windows will not end a service stuck mid-transition, so its process is being " +
                            "ended here." + Environment.NewLine + Environment.NewLine +
                            "A service that hangs on the way down is usually waiting on something that will " +
                            "not answer - a database call, a web request.  The Application event log under " +
                            "source '{3}' holds what it was doing.",
                            status, pending.TotalMinutes, pendingTimeoutMinutes, ConnectorServiceName),
                        EventLogEntryType.Error);
                    // Reset before the process is ended, so if the service is still transitional
                    // afterwards, the whole timeout runs again before another attempt.
                    _pendingSince = default(DateTime);

                    // This only ends the process and does not start the service. A later check
                    // finds it Stopped and takes the stopped path above, with its marker and
                    // deferral rules.
                    KillConnectorProcess();
                }
            }
        }

        private void CheckRunningConnector(ServiceController controller)
        {
            // The connector's heartbeat is read as the time of its last completed sync pass.
            DateTime? lastSyncCompleted = ConnectorStateContract.ReadHeartbeat(ConnectorStateContract.ConnectorHeartbeatPath);
            if (!lastSyncCompleted.HasValue)
            {
                // No heartbeat is not a reason to restart.
                return;
            }

            // Example: with a 20 minute limit, a last pass 25 minutes ago restarts it. A heartbeat
            // time in the future gives a negative span and never does.
            TimeSpan silentFor = DateTime.UtcNow - lastSyncCompleted.Value;
            int staleMinutes = WatchdogSettings.ConnectorHeartbeatStaleMinutes;

            if (silentFor.TotalMinutes < staleMinutes)
                return;

            Restart(controller,
                string.Format(CultureInfo.InvariantCulture,
                    "The connector is listed as Running, but its last completed sync pass was {0:F0} minutes ago, past the {1} minute limit.  " +
                    "A service running while nothing syncs is worse than one that has stopped, because nothing reports it." + Environment.NewLine +
                    "Last completed sync pass: {2}",
                    silentFor.TotalMinutes, staleMinutes,
                    lastSyncCompleted.Value.ToString("o", CultureInfo.InvariantCulture)));
        }

        private void Restart(ServiceController controller, string why)
        {
            int maxRestartsPerDay = WatchdogSettings.MaxRestartsPerDay;
            // WatchdogSettings clamps this to 0 through 50, so zero is the only value that reaches
            // here.
            if (maxRestartsPerDay <= 0)
            {
                WriteEventLogThrottled(EventRestartCapReached,
                    "The connector needs restarting, but MaxRestartsPerDay is zero, so this watchdog is reporting only." + Environment.NewLine + why,
                    EventLogEntryType.Warning);
                return;
            }

            // Only restarts within the last 24 hours are returned. Example: with a limit of 4 and
            // restarts at 01:00, 02:00, 03:00 and 04:00 UTC, the next is allowed only after 01:00
            // the following day.
            List<DateTime> recent = ReadRecentRestarts();
            if (recent.Count >= maxRestartsPerDay)
            {
                // A service that fails this often is not helped by another restart, so it stays
                // down, and the message says so and where the cause is to be found.
                WriteEventLogThrottled(EventRestartCapReached,
                    "The connector needs restarting, but it has already been restarted " + recent.Count.ToString(CultureInfo.InvariantCulture)
                    + " times in the last 24 hours, which is the limit." + Environment.NewLine + Environment.NewLine
                    + "It is being left down on purpose.  A service that fails this often has a cause a restart will not " +
                    "fix, and restarting it indefinitely would work the machine over and bury the evidence under its " +
                    "own recovery." + Environment.NewLine + Environment.NewLine +
                    "Where to look: the Application event log under source '" + ConnectorServiceName + "' holds what the " +
                    "connector itself said as it went down, which is the cause - this service only sees the result.  " +
                    ConnectorStateContract.WatchdogRestartsPath + " holds the times of the restarts: evenly spaced points to " +
                    "something recurring, clustered to one bad event." + Environment.NewLine + Environment.NewLine + why,
                    EventLogEntryType.Error);
                return;
            }

            // Recorded before the restart rather than after, so that a connector that fails to
            // start counts against the limit too - otherwise a start that always fails would never
            // be the thing that reaches it.
            recent.Add(DateTime.UtcNow);
            // Writing the recent list back also drops entries older than 24 hours from the file.
            WriteRecentRestarts(recent);

            int timeoutSeconds = WatchdogSettings.ServiceControlTimeoutSeconds;
            TimeSpan timeout = TimeSpan.FromSeconds(timeoutSeconds);

            try
            {
                // ServiceController caches Status until Refresh, so the value read in RunCheck may
                // already be out of date.
                controller.Refresh();

                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    try
                    {
                        // Stop throws if the service cannot accept a stop, and WaitForStatus
                        // throws if it is not Stopped in time. Both are caught here so the process
                        // can still be ended below.
                        controller.Stop();
                        controller.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    }
                    catch (Exception ex)
                    {
                        WriteEventLog(EventRestartFailed,
                            "The connector did not stop within " + timeoutSeconds.ToString(CultureInfo.InvariantCulture)
                            + " seconds: " + ex + Environment.NewLine
                            + "Falling back to ending its process.",
                            EventLogEntryType.Warning);
                    }

                    // Checked again rather than relying on the wait above, so the process is only
                    // ended if the service really has not stopped.
                    controller.Refresh();
                    if (controller.Status != ServiceControllerStatus.Stopped)
                        KillConnectorProcess();
                }

                // Marked after the stop above, so this is the marker the next check reads.
                ConnectorStateContract.WriteStopMarker(ConnectorStateContract.ConnectorStopMarkerPath,
                    ConnectorStateContract.StopKind.Watchdog,
                    "Stopped by the watchdog in order to restart it.  " + why);

                controller.Refresh();
                // If the connector is not Running within the timeout, WaitForStatus throws and the
                // outer catch reports it; the restart stays counted in the ledger.
                controller.Start();
                controller.WaitForStatus(ServiceControllerStatus.Running, timeout);

                // The count includes this restart. Example: the second restart of the day under
                // the default limit reads "2 of 4".
                WriteEventLog(EventRestarted,
                    "The connector was restarted." + Environment.NewLine + Environment.NewLine + why + Environment.NewLine + Environment.NewLine +
                    "Restarts in the last 24 hours: " + recent.Count.ToString(CultureInfo.InvariantCulture) + " of " + maxRestartsPerDay.ToString(CultureInfo.InvariantCulture) + ".",
                    EventLogEntryType.Warning);
            }
            catch (Exception ex)
            {
                WriteEventLog(EventRestartFailed,
                    "The connector could not be restarted." + Environment.NewLine + Environment.NewLine + why + Environment.NewLine + Environment.NewLine + ex,
                    EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Ends the connector's process by its executable name, for when its service will not
        /// stop when asked.  Nothing is ended unless exactly one such process is found.
        /// </summary>
        private void KillConnectorProcess()
        {
            // WatchdogSettings trims the value, so a setting of only spaces arrives here empty and
            // nothing is ended.
            string processName = WatchdogSettings.ConnectorProcessName;
            if (string.IsNullOrEmpty(processName))
                return;

            Process[] processes;
            try
            {
                // Matched by process name, without the .exe extension.
                processes = Process.GetProcessesByName(processName);
            }
            catch (Exception ex)
            {
                WriteEventLog(EventRestartFailed,
                    "Could not look for the connector's process to end it: " + ex,
                    EventLogEntryType.Warning);
                return;
            }

            try
            {
                if (processes.Length == 0)
                {
                    WriteEventLog(EventRestartFailed,
                        "The connector would not stop, and no process named '" + processName
                        + "' was found to end.  Check ConnectorProcessName in the watchdog's configuration file.",
                        EventLogEntryType.Warning);
                    return;
                }

                if (processes.Length > 1)
                {
                    // Not possible from here, and guessing would be worse than leaving it running.
                    WriteEventLog(EventRestartFailed,
                        "The connector would not stop, and " + processes.Length.ToString(CultureInfo.InvariantCulture) + " processes named '" + processName
                        + "' were found.  None has been ended, because there is no way to tell from here which one belongs to the service.",
                        EventLogEntryType.Warning);
                    return;
                }

                // The wait is at most 30 seconds, so a check cannot block here for longer than
                // that.
                processes[0].Kill();
                processes[0].WaitForExit(30000);

                WriteEventLog(EventRestarted,
                    "The connector would not stop when asked, so its process was ended.  " +
                    "Its work in flight was lost; the next start will pick up from the last completed sync pass.",
                    EventLogEntryType.Warning);
            }
            catch (Exception ex)
            {
                WriteEventLog(EventRestartFailed, "Could not end the connector's process: " + ex, EventLogEntryType.Warning);
            }
            finally
            {
                // Every Process returned is disposed, including any that were left running.
                foreach (Process p in processes)
                {
                    try { p.Dispose(); } catch { }
                }
            }
        }

        // --- the restart ledger ------------------------------------------------------------

        private List<DateTime> ReadRecentRestarts()
        {
            var recent = new List<DateTime>();
            try
            {
                string path = ConnectorStateContract.WatchdogRestartsPath;
                if (!File.Exists(path))
                    return recent;

                // Entries at or before the cutoff are dropped, and lines that do not parse are
                // skipped without a warning.
                DateTime cutoff = DateTime.UtcNow.AddHours(-24);
                foreach (string line in File.ReadAllLines(path))
                {
                    DateTime restarted;
                    // RoundtripKind keeps the Utc kind written by the "o" format, so entries
                    // compare with the UTC cutoff without a local time shift.
                    if (DateTime.TryParse(line.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out restarted)
                        && restarted > cutoff)
                        recent.Add(restarted);
                }
            }
            catch (Exception ex)
            {
                WriteEventLogThrottled(EventCheckFailed,
                    "Could not read the restart ledger, so the 24 hour restart count starts again from zero: " + ex,
                    EventLogEntryType.Warning);
            }
            return recent;
        }

        private void WriteRecentRestarts(List<DateTime> restarts)
        {
            try
            {
                // CreateDirectory does nothing when the folder already exists, and the file is
                // replaced whole.
                Directory.CreateDirectory(ConnectorStateContract.StateFolder);
                var lines = new List<string>(restarts.Count);
                foreach (DateTime restarted in restarts)
                    lines.Add(restarted.ToString("o", CultureInfo.InvariantCulture));
                File.WriteAllLines(ConnectorStateContract.WatchdogRestartsPath, lines.ToArray());
            }
            catch (Exception ex)
            {
                WriteEventLogThrottled(EventCheckFailed,
                    "Could not record the restart, so it will not count towards the 24 hour limit: " + ex,
                    EventLogEntryType.Warning);
            }
        }

        // --- recovery actions ---------------------------------------------------------------

        /// <summary>
        /// Asks Windows to restart this service itself if it fails, and sets it to delayed
        /// automatic start where it is set to plain automatic start.  Done through <c>sc.exe</c>.
        /// </summary>
        private void ConfigureRecoveryActions()
        {
            try
            {
                // With reset= 86400, Windows resets the failure count after 24 hours without a
                // failure. The actions restart after 60000, 120000 and 300000 ms, which is 1, 2
                // and 5 minutes, and the last action repeats for every later failure.
                RunSc("failure \"" + ServiceName + "\" reset= 86400 actions= restart/60000/restart/120000/restart/300000");

                // Also applies the recovery actions when the service stops with an error exit
                // code rather than only when it crashes.
                RunSc("failureflag \"" + ServiceName + "\" 1");

                // Delayed automatic start, only where the service is set to automatic start and
                // not already delayed.
                bool isUndelayedAutomaticStart = false;
                // A missing key leaves the start type as it is.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + ServiceName))
                {
                    if (key != null)
                    {
                        object rawStart = key.GetValue("Start");
                        object rawDelayed = key.GetValue("DelayedAutostart");
                        // Start 2 is ServiceStartMode.Automatic, and DelayedAutostart 1 means
                        // already delayed. Registry DWORD values come back as int, so a missing
                        // value or any other type leaves this false.
                        isUndelayedAutomaticStart = rawStart is int && (int)rawStart == (int)ServiceStartMode.Automatic
                            && !(rawDelayed is int && (int)rawDelayed == 1);
                    }
                }

                if (isUndelayedAutomaticStart)
                {
                    // Only the start type is changed.
                    RunSc("config \"" + ServiceName + "\" start= delayed-auto");
                }
            }
            catch (Exception ex)
            {
                WriteEventLog(EventCheckFailed,
                    "Could not configure this service's recovery actions, so it will not restart itself if it fails.  "
                    + "Set them by hand with sc.exe, or check that the service account may change the service configuration." + Environment.NewLine + ex,
                    EventLogEntryType.Warning);
            }
        }

        private void RunSc(string arguments)
        {
            // The full path from the system directory means whichever sc.exe is first on PATH
            // plays no part.
            var startInfo = new ProcessStartInfo(Path.Combine(Environment.SystemDirectory, "sc.exe"), arguments);
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;

            using (Process process = Process.Start(startInfo))
            {
                // Read *before* waiting, or a full output buffer deadlocks sc.exe.
                string output = process.StandardOutput.ReadToEnd();
                // A timeout or a non-zero exit code is logged here, not thrown, so the catch in
                // ConfigureRecoveryActions only sees failures to start sc.exe or to read the
                // registry.
                if (!process.WaitForExit(30000))
                {
                    WriteEventLog(EventCheckFailed, "sc.exe did not finish within 30 seconds: " + arguments, EventLogEntryType.Warning);
                    return;
                }
                if (process.ExitCode != 0)
                    WriteEventLog(EventCheckFailed, "sc.exe returned " + process.ExitCode.ToString(CultureInfo.InvariantCulture) + " for: " + arguments + Environment.NewLine + output, EventLogEntryType.Warning);
            }
        }

        private static ServiceController TryOpenService(string serviceName)
        {
            ServiceController controller = null;
            try
            {
                // Constructing a ServiceController does not contact the Service Control Manager;
                // reading Status does.
                controller = new ServiceController(serviceName);

                // Reading Status here makes a missing service fail inside this try block, so the
                // caller can treat null as exactly that.
                GC.KeepAlive(controller.Status);
                return controller;
            }
            catch
            {
                controller?.Dispose();
                return null;
            }
        }

        private void WriteEventLogThrottled(int eventId, string message, EventLogEntryType entryType)
        {
            // The dictionary is not thread-safe, and this method is reached from timer pool
            // threads.
            lock (_lastReported)
            {
                DateTime last;
                if (_lastReported.TryGetValue(eventId, out last) && DateTime.UtcNow - last < ReportInterval)
                    return;
                // Recorded before writing, so a write that fails is still silenced for 12 hours.
                // Example: a message at 08:00 UTC is next written at or after 20:00 UTC.
                _lastReported[eventId] = DateTime.UtcNow;
            }

            WriteEventLog(eventId, message, entryType);
        }

        /// <summary>Writes an event log message and never throws, because each caller is already
        /// somewhere an exception would only replace the problem it was meant to report.</summary>
        public static void WriteEventLog(int eventId, string message, EventLogEntryType entryType)
        {
            try
            {
                // Cut to 30000 characters to stay below the size at which the event log refuses an
                // entry. The rest of a long exception text is lost.
                if (message != null && message.Length > 30000)
                    message = message.Substring(0, 30000);

                EventLog.WriteEntry(EventLogSource, message, entryType, eventId);
            }
            catch
            {
                // No event log means nowhere to report to, and the watchdog still has a service to run.
            }
        }
    }
}
