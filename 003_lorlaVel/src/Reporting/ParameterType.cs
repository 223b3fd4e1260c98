/*
 * Lists report parameter types from 1, so zero names none; range and id list variants are
 * included.
 */
namespace lorlaVel.Reporting
{
    public enum ParameterType
    {
        Int = 1,
        String = 2,
        Bool = 3,
        Decimal = 4,
        Money = 5,
        Date = 6,
        Time = 7,
        DateTime = 8,
        IdList = 9,
        IdListSingle = 10,
        DateTimeRange = 11,
        LocalDateTime = 12,
        LocalDateTimeRange = 13
    }
}
