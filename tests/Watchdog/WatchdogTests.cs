using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace LorlaVel.Tests.Watchdog
{
    /// <summary>
    /// The connector watchdog, one check at a time, against the stand-in service manager of
    /// stubs/ServiceControl; results are read from that manager, the state files and Mono's
    /// file event log.
    /// </summary>
    [Collection("Watchdog")]
    public sealed class WatchdogTests : IDisposable
    {
        /// <summary>
        /// This is the service name and also the process name that KillConnectors looks for.
        /// </summary>
        private const string Connector = "LorlaVel.RMHStoreConnector";
        private const string Self = "LorlaVel.ConnectorWatchdog";
        /// <summary>
        /// This is the test assembly's folder, which is both the base of each watchdog domain and
        /// the place the connector executable is started from.
        /// </summary>
        private static readonly string Bin = System.IO.Path.GetDirectoryName(typeof(WatchdogTests).Assembly.Location);
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own root folder.
        /// </summary>
        private readonly string _root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "watchdog-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The list count gives each domain and config file a unique name, and Dispose unloads
        /// every domain listed here.
        /// </summary>
        private readonly List<AppDomain> _domains = new List<AppDomain>();

        public WatchdogTests()
        {
            Directory.CreateDirectory(_root);
            // These variables are set before any watchdog domain exists, because the domains read
            // the process environment.
            Environment.SetEnvironmentVariable("SERVICE_MANAGER_DIR", Folder("scm"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Folder("events"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Folder("registry"));
            // An uptime of one day puts every test past the startup grace unless the test lowers
            // the uptime itself.
            Environment.SetEnvironmentVariable("UPTIME_MS", TimeSpan.FromDays(1).TotalMilliseconds.ToString(CultureInfo.InvariantCulture));
            Environment.CurrentDirectory = Bin;
            // This clears connector processes left over from an earlier run.
            KillConnectors();
            // The state files live outside _root and outlive each test. Deleting their folder and
            // creating it again gives every test empty state.
            var state = System.IO.Path.GetDirectoryName(WatchdogDriver.StatePath("ConnectorHeartbeatPath"));
            if (Directory.Exists(state)) Directory.Delete(state, true);
            Directory.CreateDirectory(state);
        }

        /// <summary>
        /// CreateDirectory does nothing if the folder already exists, so the same folder can be
        /// asked for again.
        /// </summary>
        private string Folder(string name) => Directory.CreateDirectory(System.IO.Path.Combine(_root, name)).FullName;

        private static string State(string name) => WatchdogDriver.StatePath(name);

        /// <summary>
        /// The folder is returned so that a test can add more files, such as pid.
        /// </summary>
        private string Service(string name, string status)
        {
            var folder = Folder(System.IO.Path.Combine("scm", name));
            File.WriteAllText(System.IO.Path.Combine(folder, "status"), status);
            return folder;
        }

        private string ServiceFile(string name, string file)
        {
            var path = System.IO.Path.Combine(_root, "scm", name, file);
            // A missing file reads as "", so an expected "" for calls.log means no call was made.
            // Trimming ignores a trailing newline.
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }

        private WatchdogDriver Watchdog(params (string Key, string Value)[] settings)
        {
            // The name uses the count before the domain is added, so the first instance gets
            // watchdog0.config and the second gets watchdog1.config.
            var config = System.IO.Path.Combine(_root, "watchdog" + _domains.Count + ".config");
            new XElement("configuration", new XElement("appSettings",
                settings.Select(s => new XElement("add", new XAttribute("key", s.Key), new XAttribute("value", s.Value))))).Save(config);
            // ConfigurationFile makes the watchdog read the settings just written, and
            // ApplicationBase lets its assemblies load from Bin.
            var domain = AppDomain.CreateDomain("watchdog" + _domains.Count, null, new AppDomainSetup { ApplicationBase = Bin, ConfigurationFile = config });
            _domains.Add(domain);
            return (WatchdogDriver)domain.CreateInstanceAndUnwrap(typeof(WatchdogDriver).Assembly.FullName, typeof(WatchdogDriver).FullName);
        }

        private List<int> Events()
        {
            var folder = System.IO.Path.Combine(_root, "events", "Application");
            if (!Directory.Exists(folder)) return new List<int>();
            // Files are sorted by their numeric names, so 10 comes after 9. The ID is taken from
            // the text after "InstanceID: " on the first line.
            return Directory.GetFiles(folder)
                .OrderBy(f => int.Parse(System.IO.Path.GetFileNameWithoutExtension(f)))
                .Select(f => int.Parse(File.ReadLines(f).First().Substring("InstanceID: ".Length)))
                .ToList();
        }

        private static void KillConnectors()
        {
            foreach (var process in Process.GetProcessesByName(Connector))
            {
                // Kill throws InvalidOperationException when the process has already exited, and
                // that case is skipped.
                try { process.Kill(); process.WaitForExit(5000); } catch (InvalidOperationException) { }
            }
        }

        [Fact]
        public void A_connector_found_stopped_with_no_stop_asked_for_is_restarted()
        {
            Service(Connector, "Stopped");

            // With deferral set to 0, the watchdog starts the connector itself. It logs one
            // restart and writes a stop marker whose second line is Watchdog.
            Watchdog(("DeferToWindowsRecoveryMinutes", "0")).Call("Tick");

            Assert.Equal("Running", ServiceFile(Connector, "status"));
            Assert.Equal("Start", ServiceFile(Connector, "calls.log"));
            Assert.Single(File.ReadAllLines(State("WatchdogRestartsPath")));
            Assert.Equal("Watchdog", File.ReadAllLines(State("ConnectorStopMarkerPath"))[1]);
            Assert.Equal(new[] { 9002 }, Events());
        }

        [Fact]
        public void A_stopped_connector_is_first_left_to_Windows_recovery()
        {
            Service(Connector, "Stopped");

            // With the default settings, the connector stays Stopped and no service call is made.
            Watchdog().Call("Tick");

            Assert.Equal("Stopped", ServiceFile(Connector, "status"));
            Assert.Equal(new[] { 9014 }, Events());
        }

        [Fact]
        public void A_stop_marked_Operator_is_left_alone()
        {
            Service(Connector, "Stopped");
            // The stop marker has three lines: an ISO time, who stopped the service, and a note.
            File.WriteAllText(State("ConnectorStopMarkerPath"), DateTime.UtcNow.ToString("o") + Environment.NewLine + "operator" + Environment.NewLine + "Stopped by hand.");

            Watchdog(("DeferToWindowsRecoveryMinutes", "0")).Call("Tick");

            Assert.Equal("", ServiceFile(Connector, "calls.log"));
            Assert.Equal(new[] { 9003 }, Events());
        }

        [Fact]
        public void A_stale_heartbeat_restarts_a_running_connector_and_a_fresh_one_does_not()
        {
            Service(Connector, "Running");
            File.WriteAllText(State("ConnectorHeartbeatPath"), DateTime.UtcNow.AddMinutes(-5).ToString("o"));
            var watchdog = Watchdog();

            // A heartbeat 5 minutes old is still fresh, and a 25-minute one later triggers a
            // restart, so the limit lies between the two. The same instance handles both ticks.
            watchdog.Call("Tick");
            Assert.Equal("", ServiceFile(Connector, "calls.log"));

            File.WriteAllText(State("ConnectorHeartbeatPath"), DateTime.UtcNow.AddMinutes(-25).ToString("o"));
            watchdog.Call("Tick");

            Assert.Equal("Stop" + Environment.NewLine + "Start", ServiceFile(Connector, "calls.log"));
            Assert.Equal("Running", ServiceFile(Connector, "status"));
            Assert.Equal(new[] { 9002 }, Events());
        }

        [Fact]
        public void The_restart_cap_holds_over_a_rolling_24_hours()
        {
            Service(Connector, "Stopped");
            var now = DateTime.UtcNow;
            // Of -30, -25, -3, -2 and -1 hours, only three fall within 24 hours, which meets the
            // cap of 3, so no start is made.
            File.WriteAllLines(State("WatchdogRestartsPath"), new[] { -30, -25, -3, -2, -1 }.Select(h => now.AddHours(h).ToString("o")));
            var watchdog = Watchdog(("DeferToWindowsRecoveryMinutes", "0"), ("MaxRestartsPerDay", "3"));

            watchdog.Call("Tick");

            Assert.Equal("", ServiceFile(Connector, "calls.log"));
            Assert.Equal(new[] { 9004 }, Events());

            // Only -2 and -1 now fall in the window, so the start goes ahead. The file then holds
            // 3 lines: the two recent entries plus the new one, with the older entries dropped.
            File.WriteAllLines(State("WatchdogRestartsPath"), new[] { -30, -25, -2, -1 }.Select(h => now.AddHours(h).ToString("o")));
            watchdog.Call("Tick");

            Assert.Equal("Start", ServiceFile(Connector, "calls.log"));
            Assert.Equal(3, File.ReadAllLines(State("WatchdogRestartsPath")).Length);
        }

        [Fact]
        public void A_connector_stuck_pending_past_its_limit_is_killed()
        {
            var folder = Service(Connector, "StopPending");
            var connector = Process.Start(new ProcessStartInfo(System.IO.Path.Combine(Bin, Connector), "\"" + System.IO.Path.Combine(Bin, Connector + ".exe") + "\" 3600") { UseShellExecute = false });
            // The pid file ties the service to the process that was started, which lets the
            // watchdog kill it.
            File.WriteAllText(System.IO.Path.Combine(folder, "pid"), connector.Id.ToString(CultureInfo.InvariantCulture));
            var watchdog = Watchdog();
            // Backdate moves the private _pendingSince field back by 11 so that the pending limit
            // has already passed.
            watchdog.Backdate("_pendingSince", 11);

            watchdog.Call("Tick");

            Assert.True(connector.WaitForExit(5000));
            Assert.Equal(new[] { 9013, 9002 }, Events());
        }

        [Fact]
        public void Nothing_is_restarted_within_the_startup_grace()
        {
            Service(Connector, "Stopped");
            // An uptime of 300000 ms is 5 minutes, which falls inside the grace period, so nothing
            // is started.
            Environment.SetEnvironmentVariable("UPTIME_MS", "300000");

            Watchdog(("DeferToWindowsRecoveryMinutes", "0")).Call("Tick");

            Assert.Equal("", ServiceFile(Connector, "calls.log"));
            Assert.Equal(new[] { 9011 }, Events());
        }

        [Fact]
        public void OnStart_sets_up_recovery_through_sc()
        {
            Service(Self, "Running");
            var watchdog = Watchdog();
            const string key = @"SYSTEM\CurrentControlSet\Services\" + Self;
            // A Start value of 2 is written to the registry first so that OnStart finds the
            // service key.
            watchdog.Registry(key, "Start", 2);

            watchdog.Call("OnStart", new object[] { new string[0] });
            // The sc calls are made asynchronously, so this polls for up to 10 seconds (100 checks
            // of 100 ms) until sc.log has three lines.
            for (int i = 0; i < 100 && ServiceFile(Self, "sc.log").Split('\n').Length < 3; i++) Thread.Sleep(100);
            watchdog.Call("OnStop");

            var calls = ServiceFile(Self, "sc.log").Split('\n').Select(l => l.Trim()).ToArray();
            Assert.Equal(new[]
            {
                "failure " + Self + " reset= 86400 actions= restart/60000/restart/120000/restart/300000",
                "failureflag " + Self + " 1",
                "config " + Self + " start= delayed-auto"
            }, calls);
            Assert.Equal(1, watchdog.Registry(key, "DelayedAutostart"));
            Assert.Equal(9001, Events().First());
        }

        [Fact]
        public void OnStop_writes_the_watchdogs_own_stop_marker()
        {
            // Turning AutoConfigureRecovery off means OnStart makes no sc calls.
            var watchdog = Watchdog(("AutoConfigureRecovery", "false"));

            watchdog.Call("OnStart", new object[] { new string[0] });
            watchdog.Call("OnStop");

            Assert.Equal("Operator", File.ReadAllLines(State("WatchdogStopMarkerPath"))[1]);
            Assert.Equal(new[] { 9001, 9007 }, Events());
        }

        public void Dispose()
        {
            // Domains are unloaded before the folders they use are deleted. Resetting UPTIME_MS
            // stops a lowered value from leaking into later tests.
            foreach (var domain in _domains) AppDomain.Unload(domain);
            KillConnectors();
            Environment.SetEnvironmentVariable("UPTIME_MS", null);
            Directory.Delete(_root, true);
        }
    }
}
