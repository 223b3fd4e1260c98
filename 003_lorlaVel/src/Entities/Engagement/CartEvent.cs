/*
 * Plain data shapes for a cart event. The header carries cart, customer, channel and order
 * identifiers, an order-level discount with its reason code, and a total charge. Each line carries
 * product identifiers, quantity, several prices, discounts, tax and a line total. Nothing here
 * computes or checks these amounts; they are only stored.
 */
using lorlaVel.Entities.Engagement;
using System;
using System.Collections.Generic;

namespace lorlaVel.Entities.Engagement
{
	public class CartEvent
	{
		public Guid Uid { get; set; }
		public string ExternalId { get; set; }
		public string SourceExternalId { get; set; }
		public string OrderExternalId { get; set; }
		/// <summary>
		/// Cart and customer Uids are nullable, so an event can name its customer only through
		/// CustomerCode or CustomerExternalId.
		/// </summary>
		public Guid? CartUid { get; set; }
		public Guid? CustomerUid { get; set; }
		public string CustomerCode { get; set; }
		public string CustomerExternalId { get; set; }
		public string ChannelCode { get; set; }
		public string ReferenceNumber { get; set; }
		public string LoyaltyReferenceNumber { get; set; }
		public DateTime? Created { get; set; }
		public DateTime? CreatedLocal { get; set; }
		public bool ExternallyAppliedDiscount { get; set; }
		public decimal Discount { get; set; }
		public string DiscountReasonCode { get; set; }
		public decimal TotalCharge { get; set; }
		/// <summary>
		/// Starts as an empty list so callers can add or enumerate lines without a null check,
		/// though a setter can still assign null.
		/// </summary>
		public List<CartEventLine> Lines { get; set; } = new List<CartEventLine>();
	}

	public class CartEventLine
	{
		public Guid Uid { get; set; }
		public string ExternalId { get; set; }
		public Guid? ProductUid { get; set; }
		public string ProductCode { get; set; }
		public string ProductExternalId { get; set; }
		public string ProductName { get; set; }
		public string CategoryCode { get; set; }
		public string DepartmentCode { get; set; }
		public decimal Quantity { get; set; }
		public decimal Price { get; set; }
		public decimal FullPrice { get; set; }
		/// <summary>
		/// SalePrice is the one nullable amount on a line, so "no sale price" stays distinct from a
		/// sale price of zero.
		/// </summary>
		public decimal? SalePrice { get; set; }
		public decimal Discount { get; set; }
		public string DiscountReasonCode { get; set; }
		public decimal OrderDiscount { get; set; }
		public decimal NetPrice { get; set; }
		public decimal ExtendedNetPrice { get; set; }
		public decimal TotalTax { get; set; }
		public decimal TotalCharge { get; set; }
	}
}
