/*
 * Empty request body that DeleteShipmentAsync posts; it carries no fields.
 */
namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class DeleteCartShipmentCommand
    {
    }
}
