using System;

namespace lorlaVel
{
    /// <summary>
    /// Enum ColumnSortOrder
    /// </summary>
    public enum ColumnSortOrder
    {
        /// <summary>
        /// No sorting.
        /// </summary>
        None = 0,
        /// <summary>
        /// In descending order.
        /// </summary>
        Descending = 1,
        /// <summary>
        /// In ascending order
        /// </summary>
        Ascending = 2
    }
}
