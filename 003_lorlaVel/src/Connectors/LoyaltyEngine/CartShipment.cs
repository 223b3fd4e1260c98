namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// A shipment of the cart; the POS sends none.
    /// </summary>
    public class CartShipment
    {
    }
}
