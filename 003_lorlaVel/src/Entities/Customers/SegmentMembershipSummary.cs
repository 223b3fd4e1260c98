/*
 * Links a customer to a segment by their Guids, copying the segment's type, code and name onto the
 * membership along with its creation time.
 */
using System;

namespace lorlaVel.Entities.Customers
{
    public class SegmentMembershipSummary : IEntity
    {
        public Guid Uid { get; set; }
        public SegmentType SegmentType { get; set; }
        public Guid CustomerUid { get; set; }
        public Guid SegmentUid { get; set; }
        public string SegmentCode { get; set; }
        public string SegmentName { get; set; }
        public DateTime Created { get; set; }
    }
}
