/*
 * Empty reply type that SaveAsync deserializes into; it holds no fields.
 */
namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class SaveCustomerResponse
    {
    }
}
