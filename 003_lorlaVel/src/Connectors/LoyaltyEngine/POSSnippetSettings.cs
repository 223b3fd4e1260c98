using System.Collections.Generic;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class POSSnippetSettings
    {
        /// <summary>The snippets this register may open, such as "FindCustomer" or "QuickSignup".</summary>
        public List<string> Capabilities { get; set; }
    }
}
