/*
 * The cart sent for calculation: its Uid, the source and return-source external ids, the customer,
 * the lines, the shipments, and a cart-level discount reason code.
 */
using System;
using System.Collections.Generic;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class Cart
    {
        public Guid Uid { get; set; }
        public string SourceExternalId { get; set; }
        public string ReturnSourceExternalId { get; set; }
        public Customer Customer { get; set; }
        public List<CartLine> Lines { get; set; }
        public List<CartShipment> Shipments { get; set; }
        public string DiscountReasonCode { get; set; }
    }
}
