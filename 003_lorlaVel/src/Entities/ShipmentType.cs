/*
 * Lists how goods leave: shipped, picked up, e-gift, shipped to a location, carried out or shipped
 * from store, with Unspecified as zero.
 */
using Google.Protobuf.Reflection;

namespace lorlaVel.Entities
{
    public enum ShipmentType
    {
        [OriginalName("ShipmentType_Unspecified")] Unspecified = 0,
        [OriginalName("ShipmentType_Shipment")] Shipment = 1,
        [OriginalName("ShipmentType_Pickup")] Pickup = 2,
        [OriginalName("ShipmentType_Egift")] Egift = 3,
        [OriginalName("ShipmentType_ShipToLocation")] ShipToLocation = 4,
        [OriginalName("ShipmentType_CarryOut")] CarryOut = 5,
        [OriginalName("ShipmentType_ShipFromStore")] ShipFromStore = 6
    }
}
