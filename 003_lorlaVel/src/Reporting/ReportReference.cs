namespace lorlaVel.Reporting
{
	/// <summary>
	/// This object is returned in the GetAvailableReports call on the designated report provider.  This represents
	/// the minimum amount of data required to display a report to the user of the report types that are available
	/// to them from the specified provider.
	/// </summary>
	public class ReportReference : lorlaVelReferenceEntity
	{
		public string Name { get; set; }
		public string CategoryCode { get; set; }
		public string SubCategoryCode { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Marks reports that are found through CustomReportAttribute rather than being shared.
		/// </summary>
		public bool IsCustomReport { get; set; }
	}
}
