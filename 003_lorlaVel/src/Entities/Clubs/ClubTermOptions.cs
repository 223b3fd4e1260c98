/*
 * Lists the units a club term can run in, with Undefined as the zero default.
 */
namespace lorlaVel.Entities.Clubs
{
    public enum ClubTermOptions
    {
        Undefined = 0,
        NoExpiration = 1,
        Days = 2,
        Weeks = 3,
        Months = 4,
        Quarters = 5,
        Years = 6,
        NumOrders = 7
    }
}
