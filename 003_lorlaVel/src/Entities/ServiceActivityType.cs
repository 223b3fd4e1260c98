/*
 * Lists service activity kinds with Undefined as zero; OriginalName gives each its prefixed name
 * for Google.Protobuf JSON.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum ServiceActivityType
    {
        [OriginalName("ServiceActivityType_Undefined")] Undefined = 0,
        [OriginalName("ServiceActivityType_Chore")] Chore = 1,
        [OriginalName("ServiceActivityType_Action")] Action = 2,
        [OriginalName("ServiceActivityType_AccessControl")] AccessControl = 3
    }
}
