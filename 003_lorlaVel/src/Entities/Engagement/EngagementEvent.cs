using lorlaVel.Commands;
using lorlaVel.Entities.Customers;
using lorlaVel.Extensions;
using lorlaVel.Utilities;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Linq;
using System.Text.Json.Serialization;
using System.Threading;
using EngagementEventProto = lorlaVel.Entities.Engagement.Protos.EngagementEvent;

namespace lorlaVel.Entities.Engagement
{
	public class EngagementEvent : ExpandableEntity, IEngagementEvent, IExternalCommand
	{
		// Cached Proto form of this event; rebuilt on the next `Proto` access while `_protoDirty` is set.
		private volatile EngagementEventProto _proto;
		/// <summary>
		/// An int, because Interlocked works on int rather than bool. It starts at 1, so the first
		/// Proto access builds the cache.
		/// </summary>
		private int _protoDirty = 1;

		public EngagementEvent()
		{
		}

		public EngagementEvent(string eventType)
		{
			this.EventType = eventType;
		}

		/// <summary>
		/// Sets `EventType` from the event model type via `GetEventTypeFromClass`.
		/// </summary>
		protected EngagementEvent(System.Type eventClass)
		{
			this.EventType = GetEventTypeFromClass(eventClass);
		}

		/// <summary>
		/// Maps an event model CLR type to its meta-event name. Strips the trailing `Event` class suffix
		/// (`LoyaltyPointsChangedEvent` -> `LoyaltyPointsChanged`); leaves a name without that suffix untouched.
		/// </summary>
		public static string GetEventTypeFromClass(System.Type eventClass)
		{
			string className = eventClass.Name;
			// The suffix match is ordinal and case-sensitive, so "LoyaltyEVENT" is unchanged. A
			// class named exactly "Event" maps to an empty string.
			return className.EndsWith("Event", System.StringComparison.Ordinal)
				? className.Substring(0, className.Length - "Event".Length)
				: className;
		}

		/// <summary>
		/// Hydrate the entity from its Proto form and cache that Proto.
		/// </summary>
		public EngagementEvent(EngagementEventProto proto)
		{
			// The given proto is cached and marked clean, so the first Proto access returns this
			// same instance without remapping.
			if (proto == null) throw new System.ArgumentNullException(nameof(proto));
			ProtoMapper.PopulateFromProto(proto, this);
			_proto = proto;
			System.Threading.Interlocked.Exchange(ref _protoDirty, 0);
		}

		public Guid Uid { get; set; }
		public string ExternalId { get; set; }
		public DateTime? Created { get; set; }
		public DateTime? CreatedLocal { get; set; }
		public CustomerSummary Customer { get; set; }
		public Guid? CartUid { get; set; }
		public Guid? DeviceUid { get; set; }
		public string StoreCode { get; set; }
		public string DeviceCode { get; set; }
		public string ChannelCode { get; set; }
		public string CashierCode { get; set; }
		public string SalesRepCode { get; set; }

		/// <summary>
		/// A string description of what kind of event this is.
		/// </summary>
		public string EventType { get; set; }

		public bool InternalEvent { get; set; }

		public int RetryCount { get; set; }

		/// <summary>
		/// New events start at version 1.
		/// </summary>
		public int Version { get; set; } = 1;

		/// <summary>
		/// Typed Proto form of this event, built from the entity and cached until it is marked dirty.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		[System.Text.Json.Serialization.JsonIgnore]
		public EngagementEventProto Proto
		{
			get
			{
				// Fast path: return the cached Proto unless it has been marked dirty.
				if (System.Threading.Interlocked.CompareExchange(ref _protoDirty, 0, 0) == 0 && _proto != null) return _proto;
				var proto = ProtoMapper.ToProto<EngagementEvent, EngagementEventProto>(this);
				// The new proto is published before the flag is cleared. Otherwise a concurrent
				// reader could see a clean flag and return the old proto. Concurrent getters may
				// each build one.
				System.Threading.Volatile.Write(ref _proto, proto);
				System.Threading.Interlocked.Exchange(ref _protoDirty, 0);
				return proto;
			}
		}

		/// <summary>
		/// System events are triggered by the system. Their names begin with "__System".
		/// </summary>
		public bool IsSystemEvent()
		{
			return IsSystemEvent(EventType);
		}

		public static bool IsSystemEvent(string eventType)
		{
			// A null event type returns false. The prefix match is case-sensitive.
			return eventType?.StartsWith("__System") ?? false;
		}

		/// <summary>
		/// Invalidate the cached Proto so it is rebuilt on the next `Proto` access.
		/// </summary>
		private void MarkProtoDirty() => Interlocked.Exchange(ref _protoDirty, 1);
	}
}
