/*
 * Reports the outcome of one entity change: the entity's identifiers, a status and an error text.
 */
using System;

namespace lorlaVel
{
    public class EntityChangeAck
    {
        public Guid EntityUid { get; set; }
        public string ExternalId { get; set; }
        public string SourceExternalId { get; set; }
        public ChangeStatus Status { get; set; }
        public string Error { get; set; }
    }
}
