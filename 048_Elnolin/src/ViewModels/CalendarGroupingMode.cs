/*
 * Two grouping granularities for calendars: by day or by month.
 */
namespace Elnolin.ViewModels
{
    public enum CalendarGroupingMode
    {
        Day,
        Month,
    }
}
