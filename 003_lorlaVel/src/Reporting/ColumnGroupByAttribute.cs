using System;

namespace lorlaVel.Reporting
{
	/// <summary>
	/// This attribute is used to mark the properties of the report row object that will be used to determine grouping
	/// of the columns (<see cref="ColumnType.Data"/>) that will be included in the report. 
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ColumnGroupByAttribute : Attribute
	{
		/// <summary>
		/// Data columns are ordered by this value when the grouping values are expanded.
		/// </summary>
		public int Order { get; set; }

		/// <summary>
		/// This is a code field that identifies the actual data column that will receive the grouping values when the report is run.
		/// In the case of storage reports, this filed is defined by the client as a storage program occurence custom field. 
		/// The report will then build the report columns based on the ColumnGroupBy property (and Selectable). In these
		/// <see cref="ColumnType.Data"/> columns, the storage occurrence custom field values will be the mapped from the
		/// underlying data to the appropriate column created at runtime.
		/// </summary>
		public string DataColumnCode { get; set; }

		public ColumnGroupByAttribute() { }

		/// <summary>
		/// The constructor binds grouping to one data column code.
		/// </summary>
		public ColumnGroupByAttribute(string dataColumnCode, int order)
		{
			Order = order;
			DataColumnCode = dataColumnCode;
		}
	}
}
