/*
 * Lists request states from Pending to Completed, Canceled or Failed; OriginalName carries each
 * prefixed protobuf name for Google.Protobuf JSON.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum RequestStatus
    {
        [OriginalName("RequestStatus_Undefined")] Undefined = 0,
        [OriginalName("RequestStatus_Pending")] Pending = 1,
        [OriginalName("RequestStatus_Scheduled")] Scheduled = 2,
        [OriginalName("RequestStatus_OnHold")] OnHold = 3,
        [OriginalName("RequestStatus_Completed")] Completed = 4,
        [OriginalName("RequestStatus_Canceled")] Canceled = 5,
        [OriginalName("RequestStatus_Failed")] Failed = 6
    }
}
