/*
 * Describes a named group of permissions, exposed as a read-only list.
 */
using System.Collections.Generic;

namespace lorlaVel.Entities.Authorization
{
    public interface IPermissionCatalog
    {
        string Namespace { get; }
        IReadOnlyList<Permission> All { get; }
    }
}
