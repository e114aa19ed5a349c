using System;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.GroupingList
{
	public static class DateBasedGroupDescriptionFactory
	{
		/// <summary>
		/// Only Day and Month grouping are built here; any other grouping mode throws, and a
		/// non-Ascending sorting mode means descending.
		/// </summary>
		/// <summary>
		/// The timeline's groups with the items in each ordered by date.
		/// </summary>
		public static DateBasedGroupDescription CreateGroupDescription(CalendarGroupingMode groupingMode,
																	   CalendarSortingMode sortingMode)
		{
			return CreateGroupDescription(groupingMode, sortingMode, ItemSortMode.Date);
		}

		public static DateBasedGroupDescription CreateGroupDescription(CalendarGroupingMode groupingMode,
																	   CalendarSortingMode sortingMode,
																	   ItemSortMode itemSort)
		{
			if (groupingMode == CalendarGroupingMode.Day)
			{
				// The default item sort is rejected as invalid, though the exception names the
				// sorting mode parameter.
				if (itemSort == default(ItemSortMode))
				{
					throw new ArgumentException("Invalid enum value.", "sortingMode");
				}
				// Any value other than Ascending, including unexpected ones, picks the descending
				// description.
				if (sortingMode != CalendarSortingMode.Ascending)
					return new ByDescendingDayGroupDescription(itemSort);
				return new ByDayGroupDescription(itemSort);
			}
			else if (groupingMode == CalendarGroupingMode.Month)
			{
				if (itemSort == default(ItemSortMode))
					throw new ArgumentException("Invalid enum value.", "sortingMode");
				if (sortingMode != CalendarSortingMode.Ascending)
					return new ByDescendingMonthGroupDescription(itemSort);
				return new ByMonthGroupDescription(itemSort);
			}
			else
			{
				// Year grouping is not produced by this factory and lands here as an error.
				throw new ArgumentException("Invalid enum value.", "groupingMode");
			}
		}
	}
}
