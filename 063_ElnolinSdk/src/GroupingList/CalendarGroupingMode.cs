/*
 * Chooses whether calendar groups span a day or a month.
 */
namespace Elnolin.Sdk.GroupingList
{
	public enum CalendarGroupingMode
	{
		Day = 0,
		Month = 1
	}
}
