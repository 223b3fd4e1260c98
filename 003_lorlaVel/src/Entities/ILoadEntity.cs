namespace lorlaVel.Entities
{
    /// <summary>
    /// An entity whose values can be loaded by name, standard properties and custom fields alike.
    /// </summary>
    public interface ILoadEntity
    {
    }
}
