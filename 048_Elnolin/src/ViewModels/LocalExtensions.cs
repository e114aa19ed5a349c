using Elnolin.Sdk.GroupingList;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// The view models' own grouping choice (Elnolin.ViewModels.CalendarGroupingMode, as the
    /// settings store it) handed on to the SDK's date grouping.
    /// </summary>
    internal static class LocalExtensions
    {
        public static DateBasedGroupDescription CreateGroupDescription(CalendarGroupingMode groupingMode,
            CalendarSortingMode sortingMode, ItemSortMode itemSortMode)
        {
            return DateBasedGroupDescriptionFactory.CreateGroupDescription(
                groupingMode == CalendarGroupingMode.Month ? Sdk.GroupingList.CalendarGroupingMode.Month : Sdk.GroupingList.CalendarGroupingMode.Day,
                sortingMode, itemSortMode);
        }
    }
}
