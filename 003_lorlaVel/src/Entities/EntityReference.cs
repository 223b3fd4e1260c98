using System;
using System.Collections.Generic;

namespace lorlaVel.Entities
{
    /// <summary>
    /// Data Transfer Object (DTO) for Generic lorlaVel Entity References
    /// </summary>
    public class EntityReference : ExpandableEntity, IEntityReference, ISystemExternalIds
    {
        public int Id { get; set; }
        public Guid Uid { get; set; }
        public string Code { get; set; }
        public long? Revision { get; set; }

        /// <summary>
        /// External system relationships
        /// </summary>
        public ICollection<SystemExternalId> ExternalIds { get; set; }

        public EntityReference()
        {
            // Starts with an empty list so external ids can be added without a null check.
            ExternalIds = new List<SystemExternalId>();
        }
    }
}
