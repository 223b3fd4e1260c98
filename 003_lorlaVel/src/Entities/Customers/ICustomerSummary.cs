/*
 * Adds name, company and fax to the customer's identifying fields.
 */
namespace lorlaVel.Entities.Customers
{
	public interface ICustomerSummary: ICustomerResolutionIds
	{
		string FirstName { get; set; }

		string LastName { get; set; }

		string CompanyName { get; set; }

		string FaxNumber { get; set; }
	}
}
