/*
 * Exception that carries the business rules that failed; its message names the first rule's
 * description and, when there are more, points to BrokenRules.
 */
using lorlaVel.Entities.ModelFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace lorlaVel
{
    public class BusinessRuleException : lorlaVelException
    {
        public IList<BusinessRule> BrokenRules { get; set; }

        /// <summary>
        /// Reads brokenRules[0] while building the message, so the list must hold at least one
        /// rule; with two rules the message ends "See BrokenRules list for more errors.".
        /// </summary>
        public BusinessRuleException(IList<BusinessRule> brokenRules)
            : base("Business rule violation - {0}  {1}", 
                brokenRules[0].RuleDescription,
                brokenRules.Count() > 1 ? "See BrokenRules list for more errors." : "")
        {
            this.BrokenRules = brokenRules;
        }

        /// <summary>
        /// The rule itself fills the {0} placeholder, so its ToString text appears in the message.
        /// </summary>
        public BusinessRuleException(BusinessRule brokenRule)
            : base("Business rule violation - {0}",
                brokenRule)
        {
         }

        public BusinessRuleException(IList<BusinessRule> brokenRules, string msg, params object[] args)
            : base(msg, args)
        {
            this.BrokenRules = brokenRules;
        }
    }
}
