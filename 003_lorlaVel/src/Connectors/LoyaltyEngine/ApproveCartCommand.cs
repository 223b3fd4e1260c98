/*
 * Request body that names, by Uid, the cart to approve.
 */
using System;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class ApproveCartCommand
    {
        public Guid CartUid { get; set; }
    }
}
