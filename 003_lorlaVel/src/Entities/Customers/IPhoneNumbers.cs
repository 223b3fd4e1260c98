/*
 * Holds four phone fields; Phone1, Phone2 and MobilePhone also appear in ICustomerResolutionIds.
 */
namespace lorlaVel.Entities.Customers
{ 
	public interface IPhoneNumbers
	{
		string Phone1 { get; set; }

		string Phone2 { get; set; }

		string MobilePhone { get; set; }

		string FaxNumber { get; set; }
	}
}
