using System;
using lorlaVel.Entities;

namespace lorlaVel.Reporting
{
	/// <summary>
	/// This POCO (Plain Old CLR Object) entity is overworked.  This entity is used in conjunction with 
	/// the ReportColumn attribute to define columns for a Report.  This combination 
	/// allows for static report definitions in a code base that feed into the generic
	/// reports functionality.  However, this entity is also used to created dynamic
	/// queries.  Therefore, the RowGroubBy and ColumnGroupBy properties are treated
	/// differently in each of these use cases.  When a static report is defined, these
	/// properities are left null, and each column defines the their behavior using the
	/// ReportColumn attribute.  However, when a dynamic report in build, these properties
	/// are set based on the information retrieved for the user.
	/// </summary>
	public class ReportColumnDefinition
	{
		public ColumnType ColumnType { get; set; }
		public String Code { get; set; }
		public String Name { get; set; }
		public String HelperText { get; set; }
		public String DataFormatString { get; set; }
		public Boolean Hidden { get; set; }
		public Boolean Selected { get; set; }
		public ColumnSortOrder Sort { get; set; }
		public String NullDisplayText { get; set; }

		//These are not exposed in the API.  They are only used internally in the server for dynamic reports.
		public RowGroupByAttribute RowGroupBy { get; set; }
		public ColumnGroupByAttribute ColumnGroupBy { get; set; }

		public ReportColumnDefinition()
		{
			Hidden = false;
			Selected = true;
			Sort = ColumnSortOrder.None;
		}

		/// <summary>
		/// Enums, and nullable enums, map to Int because they are reported by their numeric value.
		/// Guid, and any type not listed, falls back to String. Float, long and other numeric types
		/// are not listed, so they also end up as String.
		/// </summary>
		public static ColumnType ColumnTypeFromType(Type type)
		{
			if(type.IsEnum)
				return ColumnType.Int;
			
			// This is a name check on "Nullable`1". GetUnderlyingType gives the wrapped type, so a
			// nullable int is then classified like an int.
			if (type.Name.StartsWith("Nullable"))
			{
				var nullableType = Nullable.GetUnderlyingType(type);

				if (nullableType.IsEnum)
					return ColumnType.Int;

				type = nullableType;
			}

			if (type == typeof(string))
				return ColumnType.String;
			if (type == typeof(decimal))
				return ColumnType.Decimal;
			if (type == typeof(double))
				return ColumnType.Decimal;
			if (type == typeof(int))
				return ColumnType.Int;
			if (type == typeof(DateTime))
				return ColumnType.DateTime;
			if (type == typeof(TimeSpan))
				return ColumnType.Time;
			if (type == typeof(bool))
				return ColumnType.Bool;
			if (type == typeof(byte))
				return ColumnType.Byte;
			if (type == typeof(Guid))
				return ColumnType.String;

			return ColumnType.String;
		}
	}
}
