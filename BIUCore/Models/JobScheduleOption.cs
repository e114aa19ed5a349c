using System;

namespace BIUCore.Models
{
    /// <summary>
    /// When a job runs: its schedule type and the settings of a daily, weekly or monthly schedule.
    /// </summary>
    public class JobScheduleOption
    {
        public JobScheduleType ScheduleType { get; set; }

        public ScheduleDaily Daily { get; set; }

        public ScheduleWeekly Weekly { get; set; }

        public ScheduleMonthly Monthly { get; set; }

        /// <summary>
        /// The first run of a daily, weekly or monthly schedule later than the given moment, never
        /// before the schedule's start; DateTime.MinValue for other types or a missing setting.
        /// </summary>
        public DateTime GetNextRunTime(DateTime after)
        {
            switch (ScheduleType)
            {
                case JobScheduleType.Daily:
                    if (Daily == null)
                        return DateTime.MinValue;
                    return NextDay(Daily.StartTime, after, day => true);
                case JobScheduleType.Weekly:
                    if (Weekly == null)
                        return DateTime.MinValue;
                    return NextDay(Weekly.StartTime, after, day => day.DayOfWeek == Weekly.DayOfWeek);
                case JobScheduleType.Monthly:
                    if (Monthly == null)
                        return DateTime.MinValue;
                    return NextDay(Monthly.StartTime, after, IsMonthlyDay);
                default:
                    return DateTime.MinValue;
            }
        }

        private static DateTime NextDay(DateTime start, DateTime after, Func<DateTime, bool> isRunDay)
        {
            if (after < start)
                after = start.AddTicks(-1);
            TimeSpan timeOfDay = start.TimeOfDay;
            // A monthly day comes round within 62 days at the latest.
            for (DateTime day = after.Date; day <= after.Date.AddDays(62); day = day.AddDays(1))
            {
                DateTime run = day + timeOfDay;
                if (run > after && isRunDay(day))
                    return run;
            }
            return DateTime.MinValue;
        }

        private bool IsMonthlyDay(DateTime day)
        {
            int daysInMonth = DateTime.DaysInMonth(day.Year, day.Month);
            if (Monthly.MonthlyMode == MonthlyMode.NthDayOfMonth)
                return day.Day == Math.Min(Math.Max(Monthly.NthDayOfMonth, 1), daysInMonth);
            if (day.DayOfWeek != Monthly.DayOfWeek)
                return false;
            if (Monthly.NthWeekOfMonth == WeekOfMonth.Last)
                return day.Day + 7 > daysInMonth;
            return (day.Day - 1) / 7 + 1 == (int)Monthly.NthWeekOfMonth;
        }
    }
}
