/*
 * Registers an unhandled-exception handler, makes sure the watchdog's event log source exists,
 * then hands the process to the Service Control Manager to run the watchdog service.
 */
using System;
using System.Diagnostics;
using System.ServiceProcess;

namespace LorlaVel.ConnectorWatchdog
{
    internal static class Program
    {
        private const int EventUnhandledException = 9010;

        private static void Main()
        {
            // Attached first, so an exception thrown while creating the source or running the
            // service is still reported.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            EnsureEventSource();

            // Blocks until the service stops.
            ServiceBase.Run(new ServiceBase[] { new WatchdogService() });
        }

        private static void EnsureEventSource()
        {
            try
            {
                // SourceExists can itself throw without administrator rights, which the catch
                // below absorbs.
                if (!EventLog.SourceExists(WatchdogService.EventLogSource))
                    EventLog.CreateEventSource(WatchdogService.EventLogSource, "Application");
            }
            catch
            {
                // Creating an event log source needs administrator rights.  Without one the
                // watchdog still runs; its messages go nowhere.
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            // WriteEventLog swallows its own failures, so reporting here cannot raise a second
            // exception.
            WatchdogService.WriteEventLog(
                EventUnhandledException,
                string.Format("Unhandled exception (terminating = {0}): {1}", args.IsTerminating, args.ExceptionObject),
                EventLogEntryType.Error);
        }
    }
}
