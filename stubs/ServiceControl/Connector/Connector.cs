// Stand-in for the store connector service (LorlaVel.RMHStoreConnector), which is not in this
// repository: a process that does what the watchdog watches for. It writes its heartbeat through
// ConnectorStateContract every interval (seconds, first argument, default 60) and, when the
// service manager asks it to stop (SIGTERM), writes an Operator stop marker and ends. A stop
// marker left from an earlier run is removed when it starts.
using LorlaVel.StoreConnector.Shared;
using Mono.Unix;
using Mono.Unix.Native;

namespace LorlaVel.RMHStoreConnector
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            int seconds = args.Length > 0 ? int.Parse(args[0]) : 60;
            var stop = new UnixSignal(Signum.SIGTERM);
            ConnectorStateContract.DeleteStopMarker(ConnectorStateContract.ConnectorStopMarkerPath);
            do
            {
                ConnectorStateContract.WriteHeartbeat(ConnectorStateContract.ConnectorHeartbeatPath);
            } while (!stop.WaitOne(seconds * 1000));
            ConnectorStateContract.WriteStopMarker(ConnectorStateContract.ConnectorStopMarkerPath,
                ConnectorStateContract.StopKind.Operator, "Stop requested through the Service Control Manager.");
        }
    }
}
