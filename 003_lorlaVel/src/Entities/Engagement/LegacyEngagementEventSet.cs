/*
 * Numbered group of serialized engagement events whose list is never left null by either
 * constructor.
 */
using System.Collections.Generic;

namespace lorlaVel.Entities.Engagement
{
    public class LegacyEngagementEventSet
    {
        public LegacyEngagementEventSet()
        {
            EngagementEvents = new List<SerializedEngagementEvent>();
        }

        /// <summary>
        /// Chains to this() so the list already exists before the number is set.
        /// </summary>
        public LegacyEngagementEventSet(int engagementEventSetNum):this()
        {
            EngagementEventSetNum = engagementEventSetNum;
        }

        public int EngagementEventSetNum { get; set; }
        public List<SerializedEngagementEvent> EngagementEvents { get; set; }
    }
}
