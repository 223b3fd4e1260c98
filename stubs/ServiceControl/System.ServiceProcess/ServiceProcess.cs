// Stand-in for the framework's System.ServiceProcess, for runs of the connector watchdog under Mono,
// where ServiceController reaches no service manager. It carries the framework assembly's name and
// public key, so that Mono loads it in place of its own copy when it lies beside the program.
// The service manager it talks to is kept in files: one folder per service under
// $SERVICE_MANAGER_DIR (no folder = not installed) holding
//   status     the service's status, a ServiceControllerStatus name
//   command    optional: the program and arguments that Start runs as the service's process
//   pid        the process that Start ran
//   calls.log  each Start and Stop asked for
//   on-start, on-stop   optional: the status that Start or Stop leaves instead, or "throw"
// ServiceBase hands the services to mono-service, which hosts them, as Mono's own does.
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Diagnostics;
using System.Threading;
using Mono.Unix.Native;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7
    }

    public enum ServiceStartMode
    {
        Boot = 0,
        System = 1,
        Automatic = 2,
        Manual = 3,
        Disabled = 4
    }

    public class TimeoutException : SystemException
    {
        public TimeoutException(string message) : base(message)
        {
        }
    }

    public class ServiceBase : Component
    {
        public delegate void RunServiceCallback(ServiceBase[] services);

        // Set by mono-service before it runs the program's Main.
#pragma warning disable 0649
        private static RunServiceCallback RunService;
#pragma warning restore 0649

        public string ServiceName { get; set; }
        public bool CanStop { get; set; } = true;
        public bool CanShutdown { get; set; }
        public bool CanPauseAndContinue { get; set; }
        public int ExitCode { get; set; }

        protected virtual void OnStart(string[] args) { }
        protected virtual void OnStop() { }
        protected virtual void OnShutdown() { }
        protected virtual void OnPause() { }
        protected virtual void OnContinue() { }

        public static void Run(ServiceBase service)
        {
            Run(new[] { service });
        }

        public static void Run(ServiceBase[] services)
        {
            if (RunService != null)
                RunService(services);
            else
                Console.Error.WriteLine("Use mono-service to start service processes");
        }
    }

    public class ServiceController : Component
    {
        private readonly string _folder;
        private ServiceControllerStatus? _status;

        public ServiceController(string name)
        {
            ServiceName = name;
            _folder = Path.Combine(Environment.GetEnvironmentVariable("SERVICE_MANAGER_DIR") ?? Path.Combine(Path.GetTempPath(), "service-manager"), name);
        }

        public string ServiceName { get; }

        /// <summary>Read from the service manager on first use and kept until Refresh.</summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (_status == null)
                    _status = ReadStatus();
                return _status.Value;
            }
        }

        public void Refresh()
        {
            _status = null;
        }

        public void Start()
        {
            if (Answer("on-start", "Start"))
                return;
            // A process that was just killed may take a moment to go; it is given a few seconds.
            int pid;
            for (int wait = 0; TryReadPid(out pid) && IsAlive(pid); wait++)
            {
                if (wait == 50)
                    throw new InvalidOperationException("An instance of the service '" + ServiceName + "' is already running.");
                Thread.Sleep(100);
            }
            string command = File.Exists(Path.Combine(_folder, "command")) ? File.ReadAllText(Path.Combine(_folder, "command")).Trim() : "";
            if (command.Length > 0)
            {
                int space = command.IndexOf(' ');
                var process = Process.Start(new ProcessStartInfo(space < 0 ? command : command.Substring(0, space), space < 0 ? "" : command.Substring(space + 1)) { UseShellExecute = false });
                File.WriteAllText(Path.Combine(_folder, "pid"), process.Id.ToString(CultureInfo.InvariantCulture));
            }
            WriteStatus(ServiceControllerStatus.Running);
        }

        public void Stop()
        {
            if (Answer("on-stop", "Stop"))
                return;
            int pid;
            if (TryReadPid(out pid) && IsAlive(pid))
            {
                // The service's process is asked to end, and is Stopped once it has.
                Syscall.kill(pid, Signum.SIGTERM);
                WriteStatus(ServiceControllerStatus.StopPending);
            }
            else
            {
                WriteStatus(ServiceControllerStatus.Stopped);
            }
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus, TimeSpan timeout)
        {
            DateTime deadline = DateTime.UtcNow + timeout;
            while (true)
            {
                Refresh();
                if (Status == desiredStatus)
                    return;
                if (DateTime.UtcNow >= deadline)
                    throw new TimeoutException("Time out has expired and the operation has not been completed.");
                Thread.Sleep(200);
            }
        }

        private ServiceControllerStatus ReadStatus()
        {
            if (!Directory.Exists(_folder))
                throw new InvalidOperationException("Service " + ServiceName + " was not found on computer '.'.");
            var status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), File.ReadAllText(Path.Combine(_folder, "status")).Trim(), true);
            // A service whose process has ended is Stopped, whatever it last reported.
            int pid;
            if (status != ServiceControllerStatus.Stopped && TryReadPid(out pid) && !IsAlive(pid))
            {
                WriteStatus(ServiceControllerStatus.Stopped);
                return ServiceControllerStatus.Stopped;
            }
            return status;
        }

        private bool Answer(string knob, string call)
        {
            ReadStatus();
            File.AppendAllText(Path.Combine(_folder, "calls.log"), call + Environment.NewLine);
            string path = Path.Combine(_folder, knob);
            if (!File.Exists(path))
                return false;
            string answer = File.ReadAllText(path).Trim();
            if (answer.Equals("throw", StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("Cannot " + call.ToLowerInvariant() + " service " + ServiceName + " on computer '.'.");
            WriteStatus((ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), answer, true));
            return true;
        }

        private void WriteStatus(ServiceControllerStatus status)
        {
            File.WriteAllText(Path.Combine(_folder, "status"), status.ToString());
        }

        private bool TryReadPid(out int pid)
        {
            pid = 0;
            string path = Path.Combine(_folder, "pid");
            return File.Exists(path) && int.TryParse(File.ReadAllText(path).Trim(), out pid);
        }

        // A process that has ended but not yet been reaped (state Z) has ended all the same.
        private static bool IsAlive(int pid)
        {
            string stat = "/proc/" + pid.ToString(CultureInfo.InvariantCulture) + "/stat";
            if (!File.Exists(stat))
                return false;
            string text = File.ReadAllText(stat);
            char state = text[text.LastIndexOf(')') + 2];
            return state != 'Z' && state != 'X';
        }
    }
}
