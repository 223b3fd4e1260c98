using System;

namespace lorlaVel.Reporting
{
    /// <summary>
    /// This object can generically be used as a key value pair object that can be 
    /// used to back a dimension table created by inline queries.
    /// </summary>
    public class DimensionValue
    {
        /// <summary>
        /// Id, Uid and Code are alternative keys for the same dimension row. A null SortOrder means
        /// no explicit ordering is set.
        /// </summary>
        public int Id { get; set; }
        public Guid Uid { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int? SortOrder { get; set; }
    }
}
