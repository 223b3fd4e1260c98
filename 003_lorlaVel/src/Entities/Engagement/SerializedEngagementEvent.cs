/*
 * Wraps an engagement event as a type name plus JSON text. The text comes either from a live
 * legacy event, serialized again on each read, or from stored JSON assigned directly. Its factory
 * turns that JSON back into a chosen event type.
 */
using Newtonsoft.Json;

namespace lorlaVel.Entities.Engagement
{
    public class SerializedEngagementEvent: ISerializedEngagementEvent
    {
        private LegacyEngagementEvent _engagementEvent;
        private string _serializedEvent;

        public string EventType { get; set; }

        public string SerializedEvent
        {
            get
            {
                // A wrapped event takes priority, so text assigned after the event constructor is
                // stored but never returned.
                if (_engagementEvent != null)
                {
                    return JsonConvert.SerializeObject(_engagementEvent);
                }
                else
                {
                    return _serializedEvent;
                }
            }
            set
            {
                _serializedEvent = value;
            }
        }

        public SerializedEngagementEvent()
        {
        }

        public SerializedEngagementEvent(LegacyEngagementEvent engagementEvent)
        {
            EventType = engagementEvent.GetType().Name;
            _engagementEvent = engagementEvent;
        }

        public T EventSubTypeFactory<T>() where T: IEngagementEvent
        {
            if (!string.IsNullOrWhiteSpace(SerializedEvent))
            {
                return (T)JsonConvert.DeserializeObject(SerializedEvent, typeof(T));
            }

            return default;
        }
    }
}
