using System;

namespace lorlaVel.Entities.Loyalty
{
	/// <summary>
	/// The summary object is shared with the no-capp app. To keep it lightweight the program
	/// definition isn't return, just the calculated values of the program membership
	/// </summary>
	public class ProgramMembershipSummary : IEntity
	{
		/// <summary>
		/// This Uid is of the Membership object, not of the Program, although we have the
		/// ProgramUid
		/// </summary>
		public Guid Uid { get; set; }
		public Guid ProgramUid { get; set; }
		public DateTime Created { get; set; }
		public DateTime? Expiration { get; set; }
		public int? TierSource { get; set; }
		public DateTime? QualifiedThrough { get; set; }
		public DateTime? GraceThrough { get; set; }

		/// <summary>
		/// This field is used to save the code for the LoyaltyTier for the LoyaltyTierDemotedEvent
		/// only if a fast-forward is triggered.
		/// </summary>
		public string PreviousTierCode { get; set; }

		/// <summary>
		/// This field is used to save the PreviousTierChangedOn for the LoyaltyTierDemotedEvent
		/// only if a fast-forward is triggered.
		/// </summary>
		public DateTime? PreviousTierChangedOn { get; set; }

		/// <summary>
		/// Equality uses only the membership Uid. Two summaries with the same Uid are equal even
		/// when tiers or dates differ.
		/// </summary>
		protected bool Equals(ProgramMembershipSummary other)
		{
			return Uid.Equals(other.Uid);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj)) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Exact type match, so an instance of a derived type is never equal to a base
			// instance.
			if (obj.GetType() != this.GetType()) return false;
			return Equals((ProgramMembershipSummary)obj);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The hash depends on the mutable Uid. Changing Uid after adding the object to a
				// hashed collection makes it unfindable.
				return Uid.GetHashCode();
			}
		}

		public static bool operator ==(ProgramMembershipSummary left, ProgramMembershipSummary right)
		{
			// The static object.Equals handles nulls: two nulls are equal, and null never equals
			// an instance.
			return Equals(left, right);
		}

		public static bool operator !=(ProgramMembershipSummary left, ProgramMembershipSummary right)
		{
			return !Equals(left, right);
		}
	}

}
