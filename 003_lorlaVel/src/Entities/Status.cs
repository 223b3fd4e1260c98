/*
 * Lists Active and Inactive, with Unspecified as the zero default.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum Status
    {
        [OriginalName("Status_Unspecified")] Unspecified = 0,
        [OriginalName("Status_Active")] Active = 1,
        [OriginalName("Status_Inactive")] Inactive = 2
    }
}
