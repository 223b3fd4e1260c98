/*
 * Alert categories numbered 0 to 3. Each OriginalName attribute gives the protobuf enum name that
 * the value maps to, such as AlertCategory_Problem.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum AlertCategory
    {
        [OriginalName("AlertCategory_Unspecified")] Unspecified = 0,
        [OriginalName("AlertCategory_Informational")] Informational = 1,
        [OriginalName("AlertCategory_Confirmation")] Confirmation = 2,
        [OriginalName("AlertCategory_Problem")] Problem = 3
    }
}
