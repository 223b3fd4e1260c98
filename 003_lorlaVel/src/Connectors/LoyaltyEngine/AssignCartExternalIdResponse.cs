/*
 * Empty reply type that AssignExternalIdAsync deserializes into; it carries no data.
 */
namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class AssignCartExternalIdResponse
    {
    }
}
