/*
 * Lists report column data types; Unknown is zero, and the Local variants sit apart from Date,
 * Time and DateTime.
 */
namespace lorlaVel.Reporting
{
    public enum ColumnType
    {
        Unknown = 0,
        Int = 1,
        String = 2,
        Decimal = 3,
        Money = 4,
        Date = 5,
        Time = 6,
        DateTime = 7,
        Bool = 8,
        Byte = 9,
        Id = 10,
        LocalDate = 11,
        LocalTime = 12,
        LocalDateTime = 13
    }
}
