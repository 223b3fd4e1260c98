/*
 * A rule identified by its Uid, with a code and a name.
 */
using System;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class Rule
    {
        public Guid Uid { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
