/*
 * Lists text match operators from 1, so zero names none.
 */
namespace lorlaVel.Entities
{
    public enum TextMatchOperator
    {
        Matches = 1,
        Contains = 2,
        StartsWith = 3,
        EndsWith = 4
    }
}
