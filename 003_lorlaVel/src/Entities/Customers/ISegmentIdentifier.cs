/*
 * Names a segment by type, optional Guid and code; IsValid checks it.
 */
using System;

namespace lorlaVel.Entities.Customers
{ 
	public interface ISegmentIdentifier
	{
		SegmentType Type { get; set; }
		Guid? SegmentUid { get; set; }
		string SegmentCode { get; set; }

		bool IsValid();
	}
}
