/*
 * Lists weight units, pounds or kilograms, with Undefined as zero.
 */
namespace lorlaVel.Entities
{
    public enum WeightUnit
    {
        Undefined = 0,
        Pounds = 1,
        Kilograms = 2
    }
}
