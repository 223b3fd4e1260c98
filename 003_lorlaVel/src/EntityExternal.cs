/*
 * Expandable entity identified by an integer id, a Guid uid and an external id string.
 */
using lorlaVel.Entities;
using Newtonsoft.Json;
using System;
using System.Text.Json.Serialization;

namespace lorlaVel
{
    public class EntityExternal : ExpandableEntity, IEntityExternal, IbLoyalEntityExternal
    {
        public int Id { get; set; }
        public Guid Uid { get; set; }
        public string ExternalId { get; set; }
    }
}
