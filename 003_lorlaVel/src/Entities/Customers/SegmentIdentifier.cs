/*
 * Identifies a segment by its type plus either a Guid or a code, and can check that at least one
 * of the two is given.
 */
using System;
using lorlaVel.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace lorlaVel.Entities.Customers
{
    public class SegmentIdentifier : ISegmentIdentifier
    {
        public SegmentType Type { get; set; }
        public Guid? SegmentUid { get; set; }
        public string SegmentCode { get; set; }

        /// <summary>
        /// Type is not checked. A null SegmentUid with a SegmentCode of " " returns false, while a
        /// code alone is enough to return true.
        /// </summary>
        public bool IsValid()
        {
            // Must have the code or the UID.
            if (!SegmentUid.IsNotNullOrEmpty() && SegmentCode.IsNullOrWhiteSpace())
                return false;
            return true;
        }
    }
}
