using System;

namespace BIUCore.Models
{
    /// <summary>
    /// A monthly schedule at the time of day of StartTime: on the NthDayOfMonth (the month's last
    /// day where the month is shorter), or on the DayOfWeek of the NthWeekOfMonth.
    /// </summary>
    public class ScheduleMonthly
    {
        public ScheduleMonthly()
        {
            NthDayOfMonth = 1;
            NthWeekOfMonth = WeekOfMonth.First;
        }

        public DateTime StartTime { get; set; }

        public MonthlyMode MonthlyMode { get; set; }

        public int NthDayOfMonth { get; set; }

        public WeekOfMonth NthWeekOfMonth { get; set; }

        public DayOfWeek DayOfWeek { get; set; }
    }
}
