namespace BIUCore.Models
{
    /// <summary>
    /// How a monthly schedule names its day: the Nth day of the month, or a weekday of the Nth week.
    /// </summary>
    public enum MonthlyMode
    {
        NthDayOfMonth,
        NthWeekOfMonth,
        DAY_OF_MONTH = NthDayOfMonth,
        DAY_OF_WEEK = NthWeekOfMonth
    }
}
