/*
 * Groups media items by creation day under names that sort the newest day first, while the
 * descending base class puts the newest items first under date sorting.
 */
using System.Globalization;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.GroupingList
{
	public class ByDescendingDayGroupDescription : DescendingDateBasedGroupDescription
	{
		public ByDescendingDayGroupDescription(ItemSortMode sort) : base(sort)
		{
		}
		public override object GroupNameFromItem(object item, int level, CultureInfo culture)
		{
			var dateTimeItem = (Ellemex.MediaLibrary.IUIMediaItem)item;
			return new ByDescendingDayGroupName(dateTimeItem.ItemCreationTime);
		}
	}
}
