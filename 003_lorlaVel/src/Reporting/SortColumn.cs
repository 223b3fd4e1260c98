/*
 * Pairs a column code with a sort direction; the one-argument constructor picks Ascending, while
 * the two-argument one accepts any ColumnSortOrder, None included.
 */
using lorlaVel.Entities;

namespace lorlaVel.Reporting
{
	public class SortColumn
	{
		private ColumnSortOrder _order;
		private string _colCode;

		public string ColumnCode
		{
			get { return _colCode; }
			set { _colCode = value; }
		}

		public ColumnSortOrder SortOrder
		{
			get { return _order; }
			set { _order = value; }
		}

		public SortColumn(string columnCode)
		{
			ColumnCode = columnCode;
			SortOrder = ColumnSortOrder.Ascending;
		}

		public SortColumn(string columnCode, ColumnSortOrder sortOrder)
		{
			ColumnCode = columnCode;
			SortOrder = sortOrder;
		}
	}
}
