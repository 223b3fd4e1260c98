/*
 * Contract for types carrying a settable collection of SystemExternalId entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace lorlaVel
{
    public interface ISystemExternalIds
    {
        ICollection<SystemExternalId> ExternalIds { get; set; }
    }
}
