/*
 * Attributes that declare a report's parameters on the report class, one attribute per parameter
 * since AllowMultiple is true. The base attribute holds the name, order, type, display name and
 * either a ParameterDefault mode or a concrete default object; the constructor chosen decides
 * which of the two is filled. The two date range subclasses set the same properties through the
 * base setters, pick the ParameterDefault from the DateRangeType and store a ReportDateRange as
 * DefaultValue.
 */
using System;

namespace lorlaVel.Reporting
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class ReportParameterAttribute : Attribute
	{
		private string _name;
		private int _order;
		private ParameterType _type;
		private string _displayName;
		private ParameterDefault _default;
		private object _defaultValue;
		private bool _required;
		private string _customValuesClass;
		private bool _internal;

		public ReportParameterAttribute()
		{
		}

		/// <summary>
		/// Uses a ParameterDefault mode and leaves DefaultValue null; the parameter is neither
		/// required nor internal, and customValuesClass is a class name given as a string.
		/// </summary>
		public ReportParameterAttribute(string name, int order, ParameterType type, string displayName, ParameterDefault defaultValue, string customValuesClass = null)
		{
			_name = name;
			_order = order;
			_type = type;
			_displayName = displayName;
			_default = defaultValue;

			_customValuesClass = customValuesClass;
			_internal = false;
			_required = false;
		}

		/// <summary>
		/// Same as the constructor above, except that required comes from the caller.
		/// </summary>
		public ReportParameterAttribute(string name, int order, ParameterType type, string displayName, ParameterDefault defaultValue, bool required, string customValuesClass = null)
		{
			_name = name;
			_order = order;
			_type = type;
			_displayName = displayName;
			_default = defaultValue;

			_customValuesClass = customValuesClass;
			_required = required;
			_internal = false;
		}

		/// <summary>
		/// Takes a concrete default object, so Default is forced to ParameterDefault.Default to go
		/// with it and no custom values class is set.
		/// </summary>
		public ReportParameterAttribute(string name, int order, ParameterType type, string displayName, object defaultValue)
		{
			_name = name;
			_order = order;
			_type = type;
			_displayName = displayName;
			_defaultValue = defaultValue;

			_default = ParameterDefault.Default;
			_customValuesClass = null;
			_internal = false;
			_required = false;
		}

		public String Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public Int32 Order
		{
			get { return _order; }
			set { _order = value; }
		}

		/// <summary>
		/// Backed by _required; only the second constructor or a named argument sets it true.
		/// </summary>
		public Boolean IsRequired
		{
			get { return _required; }
			set { _required = value; }
		}

		/// <summary>
		/// No constructor takes this flag, so it is true only when given as a named argument.
		/// </summary>
		public Boolean IsInternal
		{
			get { return _internal; }
			set { _internal = value; }
		}

		public ParameterType ParameterType
		{
			get { return _type; }
			set { _type = value; }
		}

		public String DisplayName
		{
			get { return _displayName; }
			set { _displayName = value; }
		}

		public ParameterDefault Default
		{
			get { return _default; }
			set { _default = value; }
		}

		public Object DefaultValue
		{
			get { return _defaultValue; }
			set { _defaultValue = value; }
		}

		public String CustomValuesClass
		{
			get { return _customValuesClass; }
			set { _customValuesClass = value; }
		}

		public string AssemblyName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class DateTimeRangeParameterAttribute : ReportParameterAttribute
	{
		/// <summary>
		/// Leaves ParameterType at the enum's zero value; only the other constructor sets
		/// DateTimeRange.
		/// </summary>
		public DateTimeRangeParameterAttribute()
		{
		}

		/// <summary>
		///	We are not presently exposing this to the client.  We are doing the converstion in SetParameterCustomValues
		/// </summary>
		public DateTimeRangeParameterAttribute(string name, int order, string displayName, string startDateParameterName, string endDateParameterName, DateRangeType defaultValue)
		{
			// Goes through the inherited property setters, since the base class's private fields
			// can't be reached here.
			Name = name;
			DisplayName = displayName;
			Order = order;
			ParameterType = ParameterType.DateTimeRange;

			//set the default based on the date range type
			if (defaultValue == DateRangeType.All)
				Default = ParameterDefault.Null;
			else if (defaultValue == DateRangeType.None)
				Default = ParameterDefault.None;
			else
				Default = ParameterDefault.Default;

			//fill in defaults for parameter values
			DefaultValue = new ReportDateRange
			{
				DateRangeType = defaultValue,
				StartDateParameterName = startDateParameterName,
				EndDateParameterName = endDateParameterName,
			};
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class LocalDateTimeRangeParameterAttribute : ReportParameterAttribute
	{
		public LocalDateTimeRangeParameterAttribute()
		{
		}

		/// <summary>
		/// Built like DateTimeRangeParameterAttribute but typed LocalDateTimeRange: a default of
		/// DateRangeType.All gives Default Null, None gives None, any other gives Default, and the
		/// stored ReportDateRange keeps StartDate and EndDate at DateTime.MinValue.
		/// </summary>
		public LocalDateTimeRangeParameterAttribute(string name, int order, string displayName, string startDateParameterName, string endDateParameterName, DateRangeType defaultValue)
		{
			Name = name;
			DisplayName = displayName;
			Order = order;
			ParameterType = ParameterType.LocalDateTimeRange;

			//set the default based on the date range type
			if (defaultValue == DateRangeType.All)
				Default = ParameterDefault.Null;
			else if (defaultValue == DateRangeType.None)
				Default = ParameterDefault.None;
			else
				Default = ParameterDefault.Default;

			//fill in defaults for parameter values
			DefaultValue = new ReportDateRange
			{
				DateRangeType = defaultValue,
				StartDateParameterName = startDateParameterName,
				EndDateParameterName = endDateParameterName,
			};
		}
	}
}
