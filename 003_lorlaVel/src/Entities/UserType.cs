/*
 * Lists user tiers; Standard is zero and so the default.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum UserType
    {
        [OriginalName("Standard")] Standard = 0,
        [OriginalName("Pro")] Pro = 1,
        [OriginalName("Enterprise")] Enterprise = 2
    }
}
