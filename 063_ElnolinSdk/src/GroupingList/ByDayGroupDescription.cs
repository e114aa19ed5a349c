/*
 * Groups media items under the calendar day of their creation time, using ascending day names, and
 * orders the items by the sort mode passed to the constructor.
 */
using System.Globalization;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.GroupingList
{
	public class ByDayGroupDescription : DateBasedGroupDescription
	{
		public ByDayGroupDescription(ItemSortMode sort) : base(sort)
		{
		}

		public override object GroupNameFromItem(object item, int level, CultureInfo culture)
		{
			var dateTimeItem = (Ellemex.MediaLibrary.IUIMediaItem)item;
			return new ByDayGroupName(dateTimeItem.ItemCreationTime);
		}
	}
}
