/*
 * Summary of a segment: its Guid, code, name, segment type and creation time.
 */
using System;

namespace lorlaVel.Entities.Customers
{
    public class SegmentSummary : IEntity
    {
        public Guid Uid { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public SegmentType Type { get; set; }
        public DateTime Created { get; set; }
    }
}
