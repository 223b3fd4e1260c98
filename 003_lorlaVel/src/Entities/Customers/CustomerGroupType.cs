/*
 * Lists kinds of customer group, with Undefined as the zero default.
 */
namespace lorlaVel.Entities.Customers
{
    public enum CustomerGroupType
    {
        Undefined = 0,
        Event = 1,
        CustomerList = 2,
        SubscriberGroup = 3,
        Club = 4,
        Program = 5,
        DynamicSegment = 6
    }
}
