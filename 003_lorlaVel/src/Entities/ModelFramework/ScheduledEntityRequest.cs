/*
 * Carries schedule settings so a framework method can schedule an entity through IScheduledEntity:
 * schedule type, timezone, time of day, day number, an allowed start and end window, an end date
 * and the next run time. It holds values only and computes no run times.
 */
using System;

namespace lorlaVel.Entities.ModelFramework
{
    /// <summary>
    /// Entity used to allow a framework method to schedule business objects
    /// </summary>
    public class ScheduledEntityRequest : IScheduledEntity
    {
        /// <summary>
        /// Only timezone, schedule and next run time are required; the other arguments default to
        /// null. ScheduleEndDate is not set here and stays null until assigned.
        /// </summary>
        public ScheduledEntityRequest(string timezone, ScheduleType schedule, DateTime? nextScheduledRunTime, TimeSpan? scheduledTime = null, int? scheduledDay = null, TimeSpan? allowedScheduleStartTime = null, TimeSpan? allowedScheduleEndTime = null)
        {
            Timezone = timezone;
            Schedule = schedule;
            NextScheduledRunTime = nextScheduledRunTime;
            ScheduledTime = scheduledTime;
            ScheduledDay = scheduledDay;
            AllowedScheduleStartTime = allowedScheduleStartTime;
            AllowedScheduleEndTime = allowedScheduleEndTime;
        }

        public ScheduleType Schedule { get; set; }

        public string Timezone { get; set; }

        public TimeSpan? ScheduledTime { get; set; }

        public int? ScheduledDay { get; set; }

        public DateTime? ScheduleEndDate { get; set; }

        public TimeSpan? AllowedScheduleStartTime { get; set; }

        public TimeSpan? AllowedScheduleEndTime { get; set; }

        public DateTime? NextScheduledRunTime { get; set; }
    }
}
