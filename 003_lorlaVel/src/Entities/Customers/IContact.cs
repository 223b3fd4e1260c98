/*
 * Adds phone and email to the party summary's name and address.
 */
namespace lorlaVel.Entities.Customers
{ 
    public interface IContact : IPartySummary
    {
        string Phone { get; set; }
        string EmailAddress { get; set; }
    }
}
