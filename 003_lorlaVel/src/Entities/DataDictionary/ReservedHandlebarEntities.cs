/*
 * Lists the entity names reserved for handlebar templates; Customer is zero and the default.
 */
namespace lorlaVel.Entities.DataDictionary
{
    public enum ReservedHandlebarEntities
    {
        Customer = 0,
        eGiftCard = 1,
        MyCompany = 2,
        Club = 3,
        ClubMembership = 4,
        ShippingAddress = 5,
        PickupLocation = 6
    }
}
