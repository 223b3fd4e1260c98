/*
 * One membership in a list, identified by ListUid, with its creation time.
 */
using System;

namespace lorlaVel.Entities.Customers
{
    public class CustomerListMembershipSummary : IEntity
    {
        public Guid Uid { get; set; }
        public Guid ListUid { get; set; }
        public DateTime Created { get; set; }
    }
}
