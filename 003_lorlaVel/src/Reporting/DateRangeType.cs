/*
 * Lists report date range presets; Custom is zero and so the default, while None comes last at 12.
 */
namespace lorlaVel.Reporting
{
    public enum DateRangeType
    {
        Custom = 0,
        All = 1,
        Today = 2,
        Yesterday = 3,
        CurrentWeek = 4,
        LastWeek = 5,
        CurrentMonth = 6,
        LastMonth = 7,
        CurrentQuarter = 8,
        LastQuarter = 9,
        CurrentYear = 10,
        LastYear = 11,
        None = 12
    }
}
