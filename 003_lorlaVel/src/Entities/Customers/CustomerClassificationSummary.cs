/*
 * Records one classification value given to a customer. Equality is based on values, so summaries
 * can be compared and used as hash keys.
 */
using System;

namespace lorlaVel.Entities.Customers
{
    public class CustomerClassificationSummary
    {
        public Guid ClassificationUid { get; set; }
        public string ClassificationCode { get; set; }
        public string ValueCode { get; set; }
        public DateTime? AssignedOn { get; set; }

        /// <summary>
        /// Two summaries match when ClassificationUid is the same and ValueCode matches ignoring
        /// case, so "Gold" and "GOLD" are equal. ClassificationCode and AssignedOn are not
        /// compared.
        /// </summary>
        protected bool Equals(CustomerClassificationSummary other)
        {
            return ClassificationUid.Equals(other.ClassificationUid) && string.Equals(ValueCode, other.ValueCode, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((CustomerClassificationSummary)obj);
        }

        /// <summary>
        /// Hashes only ClassificationUid, which equal instances always share, so the hash stays
        /// consistent with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return ClassificationUid.GetHashCode();
        }
    }
}
