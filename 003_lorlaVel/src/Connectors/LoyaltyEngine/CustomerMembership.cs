using System;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// A club, loyalty program or subscriber group the customer belongs to.
    /// </summary>
    public class CustomerMembership
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public DateTime? ExpirationDate { get; set; }
    }
}
