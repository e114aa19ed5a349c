namespace BIUCore.Models
{
    /// <summary>
    /// The week of the month on which a monthly job runs; Last is the month's last such weekday.
    /// The upper-case names are the same values under the names other callers use.
    /// </summary>
    public enum WeekOfMonth
    {
        First = 1,
        Second = 2,
        Third = 3,
        Fourth = 4,
        Last = 5,
        FISRT = First,
        SECOND = Second,
        THIRD = Third,
        FORTH = Fourth,
        LAST = Last
    }
}
