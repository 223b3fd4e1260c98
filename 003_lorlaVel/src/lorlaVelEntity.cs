/*
 * Abstract base for entities with integer and Guid keys, nullable Created and Updated timestamps
 * with their Local counterparts, and a revision number. It also provides a lookup that maps an
 * entity name to a class in this assembly.
 */
using lorlaVel.Entities;
using System;
using System.Linq;
using System.Reflection;

namespace lorlaVel
{
    public abstract class lorlaVelEntity : ExpandableEntity, IbLoyalEntity 
    {
        public int Id { get; set; }
        public Guid Uid { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? CreatedLocal { get; set; }
        public DateTime? Updated { get; set; }
        public DateTime? UpdatedLocal { get; set; }
        public long? Revision { get; set; }

        public lorlaVelEntity() { }

        /// <summary>
        /// For entity name "Foo" and namespace lorlaVel.Entities, it asks Type.GetType for
        /// "lorlaVel.Entities.Foo"; a name-only lookup searches the calling assembly. When no
        /// namespace yields a type, it throws lorlaVelException naming the entity.
        /// </summary>
        public static Type GetTypeFromEntityName(string entityName)
        {
            Type oType = null;
            // Only classes in namespaces containing "lorlaVel.Entities" in this assembly are
            // searched; the first namespace that resolves the name wins.
            var groups= Assembly.GetExecutingAssembly().GetTypes().Where(t => t.IsClass && t.Namespace.Contains("lorlaVel.Entities")).GroupBy(t => t.Namespace);
            foreach (var g in groups)
            { 
            oType = Type.GetType(g.Key + "." + entityName);
                if (oType != null) break;

            }
            if (oType == null) throw new lorlaVelException("Unable to get type from lorlaVel entity name: '" + entityName + "' ");
            return oType;
        }
    }
}
