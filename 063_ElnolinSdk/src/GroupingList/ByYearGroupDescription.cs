/*
 * Groups media items by year and always orders them by creation date, converting each creation
 * time to local time before the year is taken.
 */
using System.Globalization;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.GroupingList
{
	public class ByYearGroupDescription : DateBasedGroupDescription
	{
		public ByYearGroupDescription() : base(ItemSortMode.Date)
		{
		}

		public override object GroupNameFromItem(object item, int level, CultureInfo culture)
		{
			var dateTimeItem = (Ellemex.MediaLibrary.IUIMediaItem)item;
			return new ByYearGroupName(dateTimeItem.ItemCreationTime.ToLocalTime());
		}
	}
}
