// ReSharper disable once CheckNamespace
namespace lorlaVel.Connectors
{
    public enum ConnectorScope
    {
        Device,
        Store,
        OrgUnit,
        Client
    }
}
