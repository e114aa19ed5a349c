/*
 * Checks JobScheduleOption.GetNextRunTime for daily, weekly and monthly schedules against fixed
 * instants, and that a manual schedule, or one missing its settings, gives DateTime.MinValue.
 * Every schedule is built from the same Start value.
 */
using System;
using BIUCore.Models;
using Xunit;

namespace BIUCore.Tests
{
    public class ScheduleTests
    {
        /// <summary>
        /// The time of day, 20:30, is the run time; the date part is when the schedule begins, as
        /// the third daily case shows by expecting it for an earlier instant.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 1, 1, 20, 30, 0);

        [Theory]
        // Daily: later today when the time has not come yet, else tomorrow.
        [InlineData("2024-03-05 10:00", "2024-03-05 20:30")]
        [InlineData("2024-03-05 20:30", "2024-03-06 20:30")]
        // Before the schedule starts, the first run is its start.
        [InlineData("2023-06-01 00:00", "2024-01-01 20:30")]
        public void DailyRunsAtTheStartTimeOfDay(string after, string expected)
        {
            var option = new JobScheduleOption { ScheduleType = JobScheduleType.DAILY, Daily = new ScheduleDaily { StartTime = Start } };

            Assert.Equal(DateTime.Parse(expected), option.GetNextRunTime(DateTime.Parse(after)));
        }

        [Fact]
        public void WeeklyRunsOnItsWeekday()
        {
            var option = new JobScheduleOption { ScheduleType = JobScheduleType.Weekly, Weekly = new ScheduleWeekly { StartTime = Start, DayOfWeek = DayOfWeek.Friday } };

            // Tuesday 5 March 2024 -> Friday 8 March.
            Assert.Equal(new DateTime(2024, 3, 8, 20, 30, 0), option.GetNextRunTime(new DateTime(2024, 3, 5, 10, 0, 0)));
        }

        [Theory]
        // The 31st in a month of 29 days is its last day.
        [InlineData(MonthlyMode.NthDayOfMonth, 31, WeekOfMonth.First, "2024-02-10", "2024-02-29 20:30")]
        [InlineData(MonthlyMode.NthWeekOfMonth, 0, WeekOfMonth.Second, "2024-03-01", "2024-03-11 20:30")]
        [InlineData(MonthlyMode.NthWeekOfMonth, 0, WeekOfMonth.LAST, "2024-03-01", "2024-03-25 20:30")]
        // Past this month's day, the run moves to next month.
        [InlineData(MonthlyMode.NthWeekOfMonth, 0, WeekOfMonth.First, "2024-03-05", "2024-04-01 20:30")]
        public void MonthlyRunsOnTheDayOrWeekdayOfTheMonth(MonthlyMode mode, int day, WeekOfMonth week, string after, string expected)
        {
            var option = new JobScheduleOption
            {
                ScheduleType = JobScheduleType.Monthly,
                Monthly = new ScheduleMonthly { StartTime = Start, MonthlyMode = mode, NthDayOfMonth = day, NthWeekOfMonth = week, DayOfWeek = DayOfWeek.Monday }
            };

            Assert.Equal(DateTime.Parse(expected), option.GetNextRunTime(DateTime.Parse(after)));
        }

        [Fact]
        public void UnscheduledOrIncompleteScheduleHasNoNextRun()
        {
            // Manually never runs on its own, and Weekly without a ScheduleWeekly has nothing to
            // compute from; both give MinValue rather than throwing.
            Assert.Equal(DateTime.MinValue, new JobScheduleOption { ScheduleType = JobScheduleType.Manually }.GetNextRunTime(Start));
            Assert.Equal(DateTime.MinValue, new JobScheduleOption { ScheduleType = JobScheduleType.Weekly }.GetNextRunTime(Start));
        }
    }
}
