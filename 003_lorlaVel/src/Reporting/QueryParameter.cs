using System;
using System.Collections.Generic;

namespace lorlaVel.Reporting
{
	/// <summary>
	/// This is a POCO (Plain Old CLR Object) class that is used when defining queries
	/// for inline queries.  This class is which parameters are included 
	/// in a report (any report, but we're starting with inline queries).  This entity
	/// will never be saved to the database because the inline queries are created at runtime.
	/// </summary>
	public class QueryParameter
	{
		public string Code { get; set; }
		public ParameterType ParameterType { get; set; }
		/// <summary>
		/// Which member is used depends on ParameterType. Value holds scalars, ListValues holds
		/// list selections, and DateRange holds range types. The other members stay null.
		/// </summary>
		public object Value { get; set; }
		public IList<int> ListValues { get; set; }
		public ReportDateRange DateRange { get; set; }

		public QueryParameter()
		{
			Value = null;
			ListValues = null;
		}
	}
}
