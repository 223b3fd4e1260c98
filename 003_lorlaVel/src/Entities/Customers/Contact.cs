/*
 * Contact details for a person or company: names, title, company, email, phone and an Address. It
 * only carries data and adds no behavior of its own.
 */
using lorlaVel.Extensions;

namespace lorlaVel.Entities.Customers
{
    public class Contact : lorlaVelEntity, IContact, IPartySummary
    {
        public Contact() { }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Title { get; set; }
        public string CompanyName { get; set; }
        public string EmailAddress { get; set; }
        public string Phone { get; set; }
        public Address Address { get; set; }
    }
}
