/*
 * Eight kinds with implicit values 0 to 7; User is the default.
 */
namespace lorlaVel.Connectors
{
    public enum ContextKeyType
    {
        User,
        Client,
        OrgUnit,
        Store,
        Device,
        Customer,
        Session,
        Other
    }
}
