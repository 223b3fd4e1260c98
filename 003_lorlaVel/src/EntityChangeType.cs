// ReSharper disable once CheckNamespace
namespace lorlaVel
{
    public enum EntityChangeType
    {
        Modified = 0, 
        Deleted
    }
}
