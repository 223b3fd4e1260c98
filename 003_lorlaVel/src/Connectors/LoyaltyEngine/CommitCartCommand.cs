/*
 * Commit request: its own Uid, the Uid of the cart to commit, and the payments.
 */
using System;
using System.Collections.Generic;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class CommitCartCommand
    {
        public Guid Uid { get; set; }
        public Guid CartUid { get; set; }
        public List<CartPayment> Payments { get; set; }
    }
}
