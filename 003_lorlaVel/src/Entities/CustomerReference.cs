using System;

namespace lorlaVel.Entities
{
	/// <summary>
	/// Data Transfer Object (DTO) for lorlaVel System CustomerReference
	/// </summary>
	public class CustomerReference : ICustomerReference
	{
		/// <summary>
		/// Lightweight pointer to a customer by numeric id, Uid or code, with the name for display.
		/// </summary>
		public int Id { get; set; }
		public Guid Uid { get; set; }
		public string Code { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
	}
}
