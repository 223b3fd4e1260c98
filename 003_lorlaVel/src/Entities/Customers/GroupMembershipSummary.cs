/*
 * One membership in a group, identified by GroupUid, with its creation time.
 */
using System;

namespace lorlaVel.Entities.Customers
{
    public class GroupMembershipSummary : IEntity
    {
        public Guid Uid { get; set; }
        public Guid GroupUid { get; set; }
        public DateTime Created { get; set; }
    }
}
