using System.Collections.Generic;
using lorlaVel.Entities;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// The alerts that still stand between the cart and its approval.
    /// </summary>
    public class CartApproval
    {
        public List<Alert> Alerts { get; set; }
    }
}
