/*
 * Gives CustomFields, or a new empty dictionary when null; writes to that new one never reach the
 * entity.
 */
using lorlaVel.Entities;
using System.Collections.Generic;

namespace lorlaVel.Utilities
{
    public static class ExpandableEntityExtensions
    {
        public static Dictionary<string, object> GetAdditionalProperties(this ExpandableEntity entity)
        {
            return entity.CustomFields ?? new Dictionary<string, object>();
        }
    }
}
