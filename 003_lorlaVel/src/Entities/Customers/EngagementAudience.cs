/*
 * Describes who an engagement targets: an actor type, which defaults to Customer, segments to
 * include or exclude, and specific actor Guids. The lists start out null.
 */
using System.Collections.Generic;

namespace lorlaVel.Entities.Customers
{
    public sealed class EngagementAudience
    {
        public ActorType ActorType { get; set; } = ActorType.Customer;
        public List<SegmentIdentifier> IncludedSegments { get; set; }
        public List<SegmentIdentifier> ExcludedSegments { get; set; }
        public List<System.Guid> IncludedActorUids { get; set; }
    }
}
