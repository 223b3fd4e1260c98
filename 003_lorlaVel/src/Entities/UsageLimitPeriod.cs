/*
 * Lists periods a usage limit is counted over, from Hour to Year, plus Unlimited as the zero
 * default and Any at 8; OriginalName keeps each prefixed protobuf name.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum UsageLimitPeriod
    {
        [OriginalName("UsageLimitPeriod_Unlimited")] Unlimited = 0,
        [OriginalName("UsageLimitPeriod_Hour")] Hour = 1,
        [OriginalName("UsageLimitPeriod_Day")] Day = 2,
        [OriginalName("UsageLimitPeriod_Week")] Week = 3,
        [OriginalName("UsageLimitPeriod_Month")] Month = 4,
        [OriginalName("UsageLimitPeriod_Quarter")] Quarter = 5,
        [OriginalName("UsageLimitPeriod_HalfYear")] HalfYear = 6,
        [OriginalName("UsageLimitPeriod_Year")] Year = 7,
        [OriginalName("UsageLimitPeriod_Any")] Any = 8
    }
}
