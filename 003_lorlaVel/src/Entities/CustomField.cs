/*
 * Pairs a custom-field code with a value that GraphQL exposes as Any.
 */
using HotChocolate;

namespace lorlaVel.Entities
{
    public class CustomField
    {
        public string Code { get; set; }

        [GraphQLType(typeof(HotChocolate.Types.AnyType))]
        public dynamic Value { get; set; }
    }
}
