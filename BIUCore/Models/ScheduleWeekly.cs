using System;

namespace BIUCore.Models
{
    /// <summary>
    /// A weekly schedule: the job runs every week on DayOfWeek at the time of day of StartTime.
    /// </summary>
    public class ScheduleWeekly
    {
        public DateTime StartTime { get; set; }

        public DayOfWeek DayOfWeek { get; set; }
    }
}
