using System;
using System.Reflection;
using Microsoft.Win32;

namespace LorlaVel.Tests.Watchdog
{
    /// <summary>
    /// Runs inside an AppDomain whose configuration file holds one scenario's settings, and calls
    /// the watchdog's own (private) members there, as its timer and mono-service do.
    /// </summary>
    public sealed class WatchdogDriver : MarshalByRefObject
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly Type _type = Type.GetType("LorlaVel.ConnectorWatchdog.WatchdogService, LorlaVel.ConnectorWatchdog", true);
        private readonly object _service;

        public WatchdogDriver()
        {
            _service = Activator.CreateInstance(_type, true);
        }

        public void Call(string method, params object[] args)
        {
            _type.GetMethod(method, Private).Invoke(_service, args);
        }

        /// <summary>Sets one of the watchdog's clocks as if it had started that many minutes ago.</summary>
        public void Backdate(string field, double minutes)
        {
            _type.GetField(field, Private).SetValue(_service, DateTime.UtcNow.AddMinutes(-minutes));
        }

        public static string StatePath(string name)
        {
            var contract = Type.GetType("LorlaVel.StoreConnector.Shared.ConnectorStateContract, LorlaVel.ConnectorWatchdog", true);
            return (string)contract.GetProperty(name).GetValue(null);
        }

        public string Path(string name)
        {
            return StatePath(name);
        }

        public object Registry(string key, string name, object value = null)
        {
            using (var opened = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(key))
            {
                if (value != null)
                    opened.SetValue(name, value, RegistryValueKind.DWord);
                return opened.GetValue(name);
            }
        }
    }
}
