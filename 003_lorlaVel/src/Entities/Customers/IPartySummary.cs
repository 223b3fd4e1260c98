/*
 * Holds title, name, company and Address fields, which IContact extends with phone and email.
 */
namespace lorlaVel.Entities.Customers
{ 
    public interface IPartySummary
    {
        string Title { get; set; }

        string FirstName { get; set; }

        string LastName { get; set; }

        string CompanyName { get; set; }

        Address Address { get; set; }
    }
}
