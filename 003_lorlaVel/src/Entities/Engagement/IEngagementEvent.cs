/*
 * An external command carrying an event type and version, creation times, the customer summary,
 * and optional cart, device, store, cashier and sales rep references.
 */
using lorlaVel.Commands;
using lorlaVel.Entities.Customers;
using System;

namespace lorlaVel.Entities.Engagement
{
	public interface IEngagementEvent : IExternalCommand
	{
		string EventType { get; set; }

		int Version { get; set; }

		DateTime? Created { get; set; }

		DateTime? CreatedLocal { get; set; }

		CustomerSummary Customer { get; set; }

		Guid? CartUid { get; set; }

		Guid? DeviceUid { get; set; }

		string StoreCode { get; set; }

		string DeviceCode { get; set; }

		string CashierCode { get; set; }

		string SalesRepCode { get; set; }
	}
}
