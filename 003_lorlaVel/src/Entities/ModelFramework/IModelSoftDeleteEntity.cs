/*
 * Gives an entity a Deleted flag for soft deletion.
 */
namespace lorlaVel.Entities.ModelFramework
{
    public interface IModelSoftDeleteEntity
	{
        bool Deleted { get; set; }
	}
}
