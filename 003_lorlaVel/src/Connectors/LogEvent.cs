using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace lorlaVel.Connectors
{
	///Importance of errors and messages:
	/// Critical, CodeBug, Error, Warning, Info, Trace
	public enum LogEventType
	{
		/// <summary>
		/// The numeric values rise as severity falls: Critical is 900 and Trace is 950. Code that
		/// compares or sorts by level depends on that order.
		/// </summary>
		[Display(Name = "Critical Logic Error")]
		Critical = 900, // Critical Error( probability of a lorlaVel code bug, e.g.The results of a legitimate query is bad data )
		[Display(Name = "LorlaVel Bug")]
		CodeBug = 910, // Code Error( Definite case of a lorlaVel code that needs to get fixed ASAP )
		[Display(Name = "Error")]
		Error = 920, // Warning Level: Warns means exception type things(friendly message to user maybe)
		[Display(Name = "Warning")]
		Warning = 930, // Warning Level: Warns are Status & Uncritical Findings that its good to notify but are not errors
		[Display(Name = "Info")]
		Info = 940, // next most important item.  Errors, logins, etc should be logged, but where exception are not thrown and there is no chance of infinite loops
		[Display(Name = "Trace")]
		Trace = 950, // Trace messages=500 use sparingly. Perf timings / step tracing( rich user action / lorlavel excellent debugging info ).
		/// <summary>
		/// Gets the implicit value 951, one more than Trace. Do not use it as a "no level" value
		/// below Trace in numeric comparisons.
		/// </summary>
		[Display(Name = "Undefined")]
		Undefined
	}

	// mostly used at the connectors level
	public enum LogMessageFormat
	{
		/// <summary>
		/// Text is the default format set by the parameterless LogEvent constructor.
		/// </summary>
		Text,
		Html,
		Wiki
	}

	/// <summary>
	/// Details/metrics about an event (log).  Connectors (applications that run remotely) utilize Logger
	/// to log activities.  These activities will be eventually consumed by the Hub service (where specific services will consume those events)
	/// or an online logging service.
	/// </summary>
	public class LogEvent
	{
		/// <summary>
		/// This is a public field, not a property, unlike the other members. Serializers that read
		/// only properties will skip it.
		/// </summary>
		public LogMessageFormat MessageFormat; // mostly used at the connectors level

		/// <summary>
		/// eventType.Critical: Critical Error(Probability of a code bug, i.e. the results of a legitimate query is bad data)
		/// eventType.CodeBug: Code Error (Definite case of a code bug that needs to get fixed asap)
		/// eventType.Error: warn means exception type things (friendly message to user maybe)
		/// eventType.Warning: warns are status & uncritical findings that its good to notify but are not errors
		/// eventType.Info: next most important item.  Errors, logins, etc should be logged, but where exception are not thrown and there is no chance of infinite loops
		/// eventType.Trace: Trace messages=500 use sparingly. PERF timings / Step tracing(rich user action / excellent debugging info)
		/// </summary>
		/// <see cref="LogEventType"/>
		public LogEventType EventType { get; set; }

		/// <summary>
		/// Corresponds with connector publish to the hub, so we can group logs by an sync activity
		/// </summary>
		public string ContextExternalId { get; set; }

		/// <summary>
		/// A human-readable description of the event.
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Call stack at the time the event was logged
		/// </summary>
		public string Stack { get; set; }

		/// <summary>
		/// How long the appilcation has been open when this event has occurred.
		/// </summary>
		public TimeSpan Duration { get; set; }

		/// <summary>
		/// Property either links a log to another application table or simply internal info
		/// </summary>
		public string EntityTypeName { get; set; }

		/// <summary>
		/// What object informs how to construct EntityTypeName above.  Example: Pass in Customer, EntityTypeName becomes CustomerFile.  In this example EntityValue = Customer (instance)
		/// </summary>
		public object EntityValue { get; set; }

		/// <summary>
		/// List of extra information about this Logevent, like a trace. Mostly used for exceptions
		/// </summary>
		public IList<string> MessageDetail { get; set; }

		/// <summary>
		/// Must always be the server's time.  MUST USE UTC NO LOCAL TIME CONVERSION
		/// </summary>
		public DateTime Created { get; set; }

		/// <summary>
		/// This overload sets neither Created nor MessageFormat. Created stays at DateTime.MinValue
		/// unless the caller assigns it.
		/// </summary>
		public LogEvent(LogEventType eventType)
		{
			EventType = eventType;
			MessageDetail = new List<string>();
		}

		/// <summary>
		/// This overload stamps Created in UTC at construction time. Logger creates its events
		/// through this constructor, via object initializers.
		/// </summary>
		public LogEvent()
		{
			EventType = LogEventType.Undefined;
			MessageDetail = new List<string>();
			Created = DateTime.UtcNow;
			MessageFormat = LogMessageFormat.Text;
		}
	}
}
