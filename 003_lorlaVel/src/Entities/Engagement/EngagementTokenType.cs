/*
 * Lists token kinds; Standard is zero and so the default value.
 */
namespace lorlaVel.Entities.Engagement
{
    public enum EngagementTokenType
    {
        Standard = 0,
        AwardedCoupon = 1
    }
}
