using System;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    /// <summary>
    /// Ties a cart to the transaction the POS completed it as.
    /// </summary>
    public class AssignCartExternalIdCommand
    {
        public Guid Uid { get; set; }
        public Guid CartUid { get; set; }
        public string CartSourceExternalId { get; set; }
        public string ReferenceNumber { get; set; }
    }
}
