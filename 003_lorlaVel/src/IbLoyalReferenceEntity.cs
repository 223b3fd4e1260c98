// ReSharper disable once CheckNamespace
namespace lorlaVel
{
    public interface IbLoyalReferenceEntity : IbLoyalEntity, IEntity
    {
        string Code { get; set; } 
    }
}
