/*
 * Summarizes a customer group: numeric and Guid identifiers, code, name, active flag, group type,
 * the subtype by both id and Guid, and creation time.
 */
using System;

namespace lorlaVel.Entities.Customers
{
    public class CustomerGroupSummary : IEntity
    {
        public int Id { get; set; }
        public Guid Uid { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public bool Active { get; set; }
        public CustomerGroupType Type { get; set; }
        public int SubTypeId { get; set; }
        public Guid SubTypeUid { get; set; }
        public DateTime Created { get; set; }
    }
}
