using lorlaVel.Entities;

namespace lorlaVel.Reporting
{
	/// <summary>
	/// This is a POCO (Plain Old CLR Object) class that is used when defining queries
	/// for inline queries.  This class is used to keep track of the columns included
	/// in a report (any report, but we're starting with inline queries).  This entity
	/// will never be saved to the database because the inline queries are created at runtime.
	/// </summary>
	public class QueryColumn
	{
		/// <summary>
		/// Code refers to a report column by its code. Sort is nullable here, unlike on
		/// ReportColumnDefinition, so null can mean the column keeps whatever sort it already has.
		/// </summary>
		public string Code { get; set; }
		public bool GroupBy { get; set; }
		public bool HideDetails { get; set; }
		public ColumnSortOrder? Sort { get; set; }
	}
}
