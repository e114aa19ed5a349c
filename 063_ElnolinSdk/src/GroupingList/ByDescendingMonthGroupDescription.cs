/*
 * Groups media items by the month of their creation time under names that sort the newest month
 * first, and the descending base class orders the items.
 */
using System.Globalization;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.GroupingList
{
	public class ByDescendingMonthGroupDescription : DescendingDateBasedGroupDescription
	{
		public ByDescendingMonthGroupDescription(ItemSortMode sort) : base(sort)
		{
		}

		public override object GroupNameFromItem(object item, int level, CultureInfo culture)
		{
			var dateTimeItem = (Ellemex.MediaLibrary.IUIMediaItem)item;
			return new ByDescendingMonthGroupName(dateTimeItem.ItemCreationTime);
		}
	}
}
