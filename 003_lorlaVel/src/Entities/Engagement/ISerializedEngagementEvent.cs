/*
 * Pairs an event type name with its event in serialized string form.
 */
namespace lorlaVel.Entities.Engagement
{
	public interface ISerializedEngagementEvent
	{
		string EventType { get; }
		string SerializedEvent { get; }
	}
}
