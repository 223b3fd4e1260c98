/*
 * Attribute placed on report row properties to describe a column; its constructor sets the values
 * a bare [ReportColumn] gets.
 */
using System;
using lorlaVel.Entities;

namespace lorlaVel.Reporting
{
	[AttributeUsage(AttributeTargets.Property)]
	public class ReportColumnAttribute : Attribute
	{
		public ColumnType ColumnType { get; set; }
		public String DataFormatString { get; set; }
		public String Name { get; set; }
		public String HelperText { get; set; }
		public bool Hidden { get; set; }
		public bool Internal { get; set; }
		public Boolean Selected { get; set; }
		public Int32 Order { get; set; }
		public ColumnSortOrder Sort { get; set; }

		/// <summary>
		/// Defaults are type Unknown, selected, visible, not internal and unsorted, with Order 100
		/// unless a named argument replaces it.
		/// </summary>
		public ReportColumnAttribute()
		{
			ColumnType = ColumnType.Unknown;
			DataFormatString = null;
			Hidden = false;
			Internal = false;
			Selected = true;
			Order = 100;
			Sort = ColumnSortOrder.None;
		}
	}
}
