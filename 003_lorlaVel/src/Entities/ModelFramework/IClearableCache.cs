/*
 * Exposes a single ClearCache call for types that keep a cache.
 */
namespace lorlaVel.Entities.ModelFramework
{ 
    public interface IClearableCache
    {
        void ClearCache();
    }
}
