/*
 * Carries a date range: its type, start and end dates, and the names of the start and end
 * parameters.
 */
using System;

namespace lorlaVel.Reporting
{
	public class ReportDateRange
	{
		public DateRangeType DateRangeType { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }
		public String StartDateParameterName { get; set; }
		public String EndDateParameterName { get; set; }
	}
}
