/*
 * Lists default choices for a report parameter; numbering starts at 1 and Custom jumps to 20.
 */
namespace lorlaVel.Reporting
{
    public enum ParameterDefault
    {
        None = 1,
        Null = 2,
        Default = 3,
        Min = 4,
        Max = 5,
        All = 6,
        StartOfMonth = 7,
        EndOfMonth = 8,
        StartOfYear = 9,
        EndOfYear = 10,
        True = 11,
        False = 12,
        Custom = 20
    }
}
