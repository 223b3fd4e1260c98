/*
 * One change to a T entity: its uid or external id, the change type and the entity.
 */
using System;

namespace lorlaVel
{
    public class EntityChange<T> where T : IEntity
    {
        public Guid? EntityUid { get; set; }
        public string ExternalId { get; set; }
        public EntityChangeType ChangeType { get; set; }
        public T Entity { get; set; }
    }
}
