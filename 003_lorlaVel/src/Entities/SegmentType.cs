/*
 * Lists segment kinds; OriginalName holds the protobuf name, which for OptIn is Opt_In, not OptIn.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum SegmentType
    {
        [OriginalName("Static")] Static = 0,
        [OriginalName("Opt_In")] OptIn = 1,
        [OriginalName("Dynamic")] Dynamic = 2,
        [OriginalName("Subscription")] Subscription = 3,
        [OriginalName("Program")] Program = 4
    }
}
