/*
 * Groups media items by the month of their creation time under ascending month names, and orders
 * the items by the sort mode passed to the constructor.
 */
using System.Globalization;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.GroupingList
{
	public class ByMonthGroupDescription : DateBasedGroupDescription
	{
		public ByMonthGroupDescription(ItemSortMode sort) : base(sort)
		{
		}

		public override object GroupNameFromItem(object item, int level, CultureInfo culture)
		{
			var dateTimeItem = (Ellemex.MediaLibrary.IUIMediaItem)item;
			return new ByMonthGroupName(dateTimeItem.ItemCreationTime);
		}
	}
}
