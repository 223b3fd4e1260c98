/*
 * Contract for any type exposing a settable string ExternalId.
 */
namespace lorlaVel
{
    public interface IbLoyalEntityExternal
    {
        string ExternalId { get; set; }
    }
}
