// Stand-in for Windows' sc.exe, as the connector watchdog calls it: "failure", "failureflag" and
// "config <service> start= delayed-auto". Each call is recorded in sc.log in the service's folder
// of the stand-in service manager ($SERVICE_MANAGER_DIR, see System.ServiceProcess); "config ...
// start= delayed-auto" also sets the service's start values in the registry (Mono's own).
using System;
using System.IO;
using Microsoft.Win32;

namespace ServiceControl
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: sc <failure|failureflag|config> <service> [options]");
                return 1;
            }
            string folder = Path.Combine(Environment.GetEnvironmentVariable("SERVICE_MANAGER_DIR") ?? Path.Combine(Path.GetTempPath(), "service-manager"), args[1]);
            if (!Directory.Exists(folder))
            {
                Console.WriteLine("[SC] OpenService FAILED 1060:" + Environment.NewLine + Environment.NewLine + "The specified service does not exist as an installed service.");
                return 1060;
            }
            File.AppendAllText(Path.Combine(folder, "sc.log"), string.Join(" ", args) + Environment.NewLine);

            int start = Array.IndexOf(args, "start=");
            if (args[0] == "config" && start > 0 && start + 1 < args.Length && args[start + 1] == "delayed-auto")
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + args[1]))
                {
                    key.SetValue("Start", 2, RegistryValueKind.DWord);
                    key.SetValue("DelayedAutostart", 1, RegistryValueKind.DWord);
                }
            }
            Console.WriteLine("[SC] " + (args[0] == "config" ? "ChangeServiceConfig" : "ChangeServiceConfig2") + " SUCCESS");
            return 0;
        }
    }
}
