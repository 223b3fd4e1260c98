/*
 * Lists serial states: Unspecified as zero, then Available, Awarded, Redeemed, Void and Expired,
 * each tied to its prefixed protobuf name.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum SerialStatus
    {
        [OriginalName("SerialStatus_Unspecified")] Unspecified = 0,
        [OriginalName("SerialStatus_Available")] Available = 1,
        [OriginalName("SerialStatus_Awarded")] Awarded = 2,
        [OriginalName("SerialStatus_Redeemed")] Redeemed = 3,
        [OriginalName("SerialStatus_Void")] Void = 4,
        [OriginalName("SerialStatus_Expired")] Expired = 5
    }
}
