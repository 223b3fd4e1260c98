/*
 * Describes a report category and its named, ordered subcategories; the constructor starts
 * SubCategories as an empty list so callers can add to it without a null check.
 */
using System;
using System.Collections.Generic;

namespace lorlaVel.Reporting
{
	public class ReportSubCategory
	{
		public string Code { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public int SortOrder { get; set; }
	}

	public class ReportCategory : lorlaVelReferenceEntity
	{
		public String Name { get; set; }
		public String Description { get; set; }
		public ICollection<ReportSubCategory> SubCategories { get; set; }

		public ReportCategory()
		{
			SubCategories = new List<ReportSubCategory>();
		}
	}
}
