using System.Collections.Generic;

namespace lorlaVel.Reporting
{
	/// <summary>
	///	The necessary parameters required for saving a custom report
	/// </summary>
	public class ReportDefinition : lorlaVelReferenceEntity
	{
		public string Name { get; set; }
		public string CategoryCode { get; set; }
		public string SubCategoryCode { get; set; }
		public string Description { get; set; }
		public bool ScheduledOnly { get; set; }
		public bool ExportOnly { get; set; }
		public bool DisableGrandTotals { get; set; }
		public ReportFormat? DefaultReportFormat { get; set; }

		/// <summary>
		/// Only the last generated location is kept here.
		/// </summary>
		public string LastGeneratedUrl { get; set; }

		//This flag has no actual affect on the server, but just indicates that the report
		//definition supports the use of custom parameters.  The client could use this as a flag
		//to determine if a user should be presented with the option to create additional custom parameter sets.
		public bool CustomParametersSupported { get; set; }
		public IList<ReportParameterDefinition> Parameters { get; set; }
		public IList<ReportColumnDefinition> Columns { get; set; }

		//This parameter is really just provided as a informative piece of information to the client when retrieving the definition.
		public IList<int> CustomReportClientIds { get; set; }

		/// <summary>
		/// Lists start empty rather than null, so callers can append straight away.
		/// </summary>
		public ReportDefinition()
		{
			Parameters = new List<ReportParameterDefinition>();
			Columns = new List<ReportColumnDefinition>();
			CustomReportClientIds = new List<int>();
		}
	}
}
