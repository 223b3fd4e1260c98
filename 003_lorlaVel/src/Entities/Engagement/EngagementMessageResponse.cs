/*
 * Lists delivery states of an engagement message; Sending is the zero default.
 */
namespace lorlaVel.Entities.Engagement
{
	public enum EngagementMessageResponse
	{
		Sending	= 0,
		Sent		= 1,
		Delivered = 2,
		Opened	= 3,
		Failed		= 4,
		Clicked = 5,
		Bounced	= 6,
		OptedOut = 7
	}
}
