/*
 * Converts between the two source point kinds and their fixed identifiers in both directions,
 * throwing lorlaVelException for any other value.
 */
using System;

namespace lorlaVel.Entities
{
	public class SourcePoint
	{
		public enum SourcePointType
		{
			OnCalculate,
			OnApprove
		}
		public static readonly Guid OnCalculateUid =		new Guid("96559E95-D86A-4F45-966C-708A4C1A5B33");
		public static readonly Guid OnApproveUid =			new Guid("2C4A4281-B149-4AC8-AD14-E7900FD07AD3");
		/// <summary>
		/// An unknown identifier, including Guid.Empty, throws rather than mapping to a default
		/// kind.
		/// </summary>
		public static SourcePointType SourcePointTypeFromUid(Guid uid)
		{
			if (uid == OnCalculateUid)
			{
				return SourcePointType.OnCalculate;
			}
			else if (uid == OnApproveUid)
			{
				return SourcePointType.OnApprove;
			}
			throw new lorlaVelException(String.Format("Unable to convert SourcePointUid: {0}", uid));
		}
		public static Guid SourcePointUidFromType(SourcePointType type)
		{
			switch (type)
			{
				case SourcePointType.OnCalculate:
					return OnCalculateUid;
				case SourcePointType.OnApprove:
					return OnApproveUid;
				// Reached only by an integer cast outside the two members, for example
				// (SourcePointType)2.
				default:
					throw new lorlaVelException(String.Format("Unable to convert SourcePoint Type: {0}", type));
			}
		}

	}
}
