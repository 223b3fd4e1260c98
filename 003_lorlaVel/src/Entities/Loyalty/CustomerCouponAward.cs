/*
 * Links a customer to a coupon by code and by a CouponUid that may be null.
 */
using System;

namespace lorlaVel.Entities.Loyalty
{
	public class CustomerCouponAward
	{
		public Guid Uid { get; set; }
		public Guid CustomerUid { get; set; }
		public Guid? CouponUid { get; set; }
		public string CouponCode { get; set; }

	}
}
