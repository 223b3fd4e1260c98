/*
 * Reply to a commit: the receipt message as a list of strings.
 */
using System.Collections.Generic;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class CartCommitment
    {
        public List<string> ReceiptMessage { get; set; }
    }
}
