/*
 * Lists numeric comparison operators from 1, so zero names none.
 */
namespace lorlaVel.Entities
{
    public enum ScalarOperator
    {
        EQ = 1,
        LT = 2,
        GT = 3,
        LE = 4,
        GE = 5
    }
}
