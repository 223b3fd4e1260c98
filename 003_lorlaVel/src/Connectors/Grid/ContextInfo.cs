/*
 * Holds the kind of context key in use and its login domain.
 */
namespace lorlaVel.Connectors.Grid
{
    public class ContextInfo
    {
        public ContextKeyType KeyType { get; set; }
        public string LoginDomain { get; set; }
    }
}
