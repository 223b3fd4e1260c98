/*
 * Lists reserved line option labels; DirectorModuleId is zero and the default.
 */
namespace lorlaVel.Entities
{
    public enum ReservedLineOptionLabels
    {
        DirectorModuleId = 0,
        CopyFromLoginDomain = 1,
        ProvisionKey = 2,
        ClubMemberPreferences = 3,
        RepeatDelivery = 4,
        EGiftMessage = 5,
        EGiftCardDetails = 6
    }
}
