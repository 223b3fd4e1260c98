/*
 * Lists the schedule kinds with explicit integer values from 0 through 8.
 */
namespace lorlaVel
{
    public enum ScheduleType
    {
        Manual = 0,
        Now = 1,
        OneTime = 2,
        IntervalMinutes = 3,
        Every30Minutes = 4,
        Hourly = 5,
        Daily = 6,
        Weekly = 7,
        Monthly = 8,
    }
}
