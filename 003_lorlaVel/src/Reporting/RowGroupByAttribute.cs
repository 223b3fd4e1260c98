using System;

namespace lorlaVel.Reporting
{
	/// <summary>
	/// This attribute is used to mark the properties of the report row object that will be used to determine grouping
	/// of the grouping columns in the report. 
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class RowGroupByAttribute : Attribute
	{
		public bool HideDetails { get; set; }
		public int Order { get; set; }

		/// <summary>
		/// The parameterless form hides details by default, while the two-argument form makes the
		/// caller choose.
		/// </summary>
		public RowGroupByAttribute()
		{
			this.HideDetails = true;
		}

		public RowGroupByAttribute(int order, bool hideDetails)
		{
			Order = order;
			HideDetails = hideDetails;
		}
	}
}
