// ReSharper disable once CheckNamespace
namespace lorlaVel
{
    /// <summary>
    /// Each member has an explicit value from 0 to 14, so reordering members keeps their numbers;
    /// None is the value of an unset field.
    /// </summary>
    public enum CustomEntityScope
    {
        None = 0,
        AnyEntity = 1,
        Custom = 2,
        Customer = 3,
        Campaign = 4,
        ClubMembership = 5,
        CustomerList = 6,
        Club = 7,
        GroupMembership = 8,
        Event = 9,
        Newsletter = 10,
        Order = 11,
        Product = 12,
        SalesTransaction = 13,
        SubscriberGroup = 14
    }
}
