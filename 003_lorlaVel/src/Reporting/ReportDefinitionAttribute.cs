/*
 * Attribute that declares a class as a report and carries its name, category, subcategory,
 * description and display flags. Each property reads and writes one private backing field, so
 * values given to a constructor and values given as named arguments end up in the same place.
 * AllowMultiple is false, so a class carries at most one.
 */
using System;

namespace lorlaVel.Reporting
{
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class ReportDefinitionAttribute : Attribute
	{
		private string _name;
		private string _categoryCode;
		private string _subCategoryCode;
		private string _description;
		private bool _scheduledOnly;
		private CustomizationOptions _customization;
		private int _clientId;
		private bool _exportOnly;
		private bool _disableGrandTotals;
		private ReportFormat? _defaultReportFormat;

		/// <summary>
		/// Leaves every field at its default: null strings, false flags, ClientId 0, no default
		/// format, and Customization at the enum's zero value.
		/// </summary>
		public ReportDefinitionAttribute()
		{
		}

		/// <summary>
		/// Without a subcategory argument SubCategoryCode stays null; ExportOnly,
		/// DisableGrandTotals, DefaultReportFormat and ClientId are set only through named
		/// arguments.
		/// </summary>
		public ReportDefinitionAttribute(string name, string categoryCode, string description, bool scheduledOnly = false, CustomizationOptions customization = CustomizationOptions.None)
		{
			_name = name;
			_categoryCode = categoryCode;
			_description = description;
			_customization = customization;
			_scheduledOnly = scheduledOnly;
		}

		public ReportDefinitionAttribute(string name, string categoryCode, string subCategoryCode, string description, bool scheduledOnly = false, CustomizationOptions customization = CustomizationOptions.None)
		{
			_name = name;
			_categoryCode = categoryCode;
			_subCategoryCode = subCategoryCode;
			_description = description;
			_customization = customization;
			_scheduledOnly = scheduledOnly;
		}

		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		public string CategoryCode
		{
			get { return _categoryCode; }
			set { _categoryCode = value; }
		}

		public string SubCategoryCode
		{
			get { return _subCategoryCode; }
			set { _subCategoryCode = value; }
		}

		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		public bool ScheduledOnly
		{
			get { return _scheduledOnly; }
			set { _scheduledOnly = value; }
		}

		public bool ExportOnly
		{
			get { return _exportOnly; }
			set { _exportOnly = value; }
		}

		public bool DisableGrandTotals
		{
			get { return _disableGrandTotals; }
			set { _disableGrandTotals = value; }
		}

		public ReportFormat? DefaultReportFormat
		{
			get { return _defaultReportFormat; }
			set { _defaultReportFormat = value; }
		}

		public CustomizationOptions Customization
		{
			get { return _customization; }
			set { _customization = value; }
		}

		public int ClientId
		{
			get { return _clientId; }
			set { _clientId = value; }
		}

		/// <summary>
		/// AssemblyName has no constructor argument and no backing field; it is null until set.
		/// </summary>
		public string AssemblyName { get; set; }
	}
}
