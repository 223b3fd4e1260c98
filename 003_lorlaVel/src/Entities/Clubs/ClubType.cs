/*
 * Lists club kinds; Undefined, at zero, is what default(ClubType) holds.
 */
namespace lorlaVel.Entities.Clubs
{
    public enum ClubType
    {
        Undefined = 0,
        Standard = 1,
        ServiceMembership = 2,
        RepeatDelivery = 3,
        LoyaltyOnly = 4
    }
}
