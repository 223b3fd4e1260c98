// Stand-in for the HotChocolate GraphQL package, whose served builds need net8 or later.
// It holds only the attributes and the marker type that 003_lorlaVel puts on its entities;
// they carry no behaviour here, because nothing in this program serves GraphQL.
using System;

namespace HotChocolate
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Class)]
    public sealed class GraphQLIgnoreAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class GraphQLTypeAttribute : Attribute
    {
        public GraphQLTypeAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}

namespace HotChocolate.Types
{
    public class AnyType
    {
    }
}
