/*
 * Lists the host role a service runs as, with Undefined as zero; its protobuf name is
 * ServiceTypeRoleUndefined, and the other names match their members.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum ServiceTypeRole
    {
        [OriginalName("ServiceTypeRoleUndefined")] Undefined = 0,
        [OriginalName("WorkerRole")] WorkerRole = 1,
        [OriginalName("WebRole")] WebRole = 2,
        [OriginalName("ConsoleApp")] ConsoleApp = 3,
        [OriginalName("ServiceMonitor")] ServiceMonitor = 4,
        [OriginalName("TestApp")] TestApp = 5
    }
}
