/*
 * A loyalty customer as the engine exchanges it: identity fields (Uid, Code, names, loyalty card
 * number, email, phone), a postal address, a price level, and three membership lists.
 * CustomerResource.ResolveAsync also sends this type as the search, with only some of its fields
 * filled.
 */
using System;
using System.Collections.Generic;

namespace lorlaVel.Connectors.LoyaltyEngine
{
    public class Customer
    {
        public Guid Uid { get; set; }
        public string Code { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string LoyaltyCardNumber { get; set; }
        public string EmailAddress { get; set; }
        public string Phone1 { get; set; }
        public Address Address { get; set; }
        public PriceLevel PriceLevel { get; set; }
        public List<CustomerMembership> ClubMemberships { get; set; }
        public List<CustomerMembership> LoyaltyProgramMemberships { get; set; }
        public List<CustomerMembership> SubscriberGroupMemberships { get; set; }
    }
}
