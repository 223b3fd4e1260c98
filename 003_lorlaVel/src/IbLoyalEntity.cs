/*
 * Contract for entities with an integer Id beside the IEntity Guid, plus nullable created and
 * updated times, each with a local variant.
 */
using System;
using System.ComponentModel.DataAnnotations;

// ReSharper disable once CheckNamespace
namespace lorlaVel
{
    public interface IbLoyalEntity : IEntity
    {
        int Id { get; set; }

        DateTime? Created { get; set; }

        DateTime? CreatedLocal { get; set; }

        DateTime? Updated { get; set; }

        DateTime? UpdatedLocal { get; set; }
    }
}
