/*
 * Four states with fixed values 0 to 3; Pending, being 0, is the default value.
 */
namespace lorlaVel
{
    public enum ChangeStatus
    {
        Pending = 0,
        Success = 1,
        TransientRetry = 2,
        Failure = 3
    }
}
