// ReSharper disable once CheckNamespace
namespace lorlaVel
{
    public interface IEntityExternal : IEntity, IbLoyalEntityExternal
    {
        int Id { get; set; }
    }
}
