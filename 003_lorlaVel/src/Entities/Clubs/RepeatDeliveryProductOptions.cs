/*
 * Lists which products repeat delivery covers; SpecificProducts is the zero default.
 */
namespace lorlaVel.Entities.Clubs
{
    public enum RepeatDeliveryProductOptions
    {
        SpecificProducts = 0,
        WebEnabledProducts = 1,
        AllProducts = 2
    }
}
