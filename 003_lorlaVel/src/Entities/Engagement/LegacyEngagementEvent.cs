/*
 * Base for legacy engagement events, marked NotMapped so Entity Framework gives it no table, with
 * a static helper that turns JSON into a chosen event subtype.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;

namespace lorlaVel.Entities.Engagement
{
    [NotMapped]
    public class LegacyEngagementEvent: ILegacyEngagementEvent
    {
        public LegacyEngagementEvent()
        {
        }

        public static T EventSubTypeFactory<T>(string serializedEngagementEvent) where T: ILegacyEngagementEvent
        {
            if (!string.IsNullOrWhiteSpace(serializedEngagementEvent))
            {
                return (T)JsonConvert.DeserializeObject(serializedEngagementEvent, typeof(T));
            }

            // Null, empty or whitespace-only input returns default(T), which is null for a class
            // subtype.
            return default;

        }
    }
}
