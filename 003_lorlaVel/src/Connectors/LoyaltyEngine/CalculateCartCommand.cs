/*
 * Body for the Calculate command: the command's own Uid, the cart, and a reference number.
 */
using System;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class CalculateCartCommand
    {
        public Guid Uid { get; set; }
        public Cart Cart { get; set; }
        public string ReferenceNumber { get; set; }
    }
}
