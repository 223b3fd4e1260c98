/*
 * Lists schedule kinds, from Manual as the zero default through one-time and interval runs to
 * daily, weekly and monthly; OriginalName keeps each prefixed protobuf name.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum ScheduleType
    {
        [OriginalName("ScheduleType_Manual")] Manual = 0,
        [OriginalName("ScheduleType_Now")] Now = 1,
        [OriginalName("ScheduleType_OneTime")] OneTime = 2,
        [OriginalName("ScheduleType_IntervalMinutes")] IntervalMinutes = 3,
        [OriginalName("ScheduleType_Every30Minutes")] Every30Minutes = 4,
        [OriginalName("ScheduleType_Hourly")] Hourly = 5,
        [OriginalName("ScheduleType_Daily")] Daily = 6,
        [OriginalName("ScheduleType_Weekly")] Weekly = 7,
        [OriginalName("ScheduleType_Monthly")] Monthly = 8
    }
}
