/*
 * A command that is also an entity, carrying a settable string ExternalId.
 */
using lorlaVel;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace lorlaVel.Commands
{
    public interface IExternalCommand : ICommand, IEntity
    {
        string ExternalId { get; set; }
    }
}
