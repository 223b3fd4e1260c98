using System;

namespace lorlaVel.Entities
{
	/// <summary>
	/// Data Transfer Object (DTO) for lorlaVel System CustomerCredential
	/// </summary>
	public class CustomerCredential
	{
		/// <summary>
		/// Any one of these identifiers may be set to find the customer.
		/// </summary>
		public Guid? Uid { get; set; }
		public string Code { get; set; }
		public string EmailAddress { get; set; }
		public string LoyaltyCardNumber { get; set; }
		public string ExternalId { get; set; }
		public string Password { get; set; }
	}
}
