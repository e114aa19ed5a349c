using System;

namespace BIUCore.Models
{
    /// <summary>
    /// A daily schedule: the job runs every day at the time of day of StartTime.
    /// </summary>
    public class ScheduleDaily
    {
        public DateTime StartTime { get; set; }
    }
}
