/*
 * Orders media items by creation time, display name, MIME type or file name, picked when the
 * object is built. Strings compare ordinally, ignoring case. On a tie the comparison falls back to
 * hash codes, so distinct items rarely compare equal.
 */
using System;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.GroupingList
{
	public abstract class DateBasedGroupDescription : OrderedGroupDescription
	{
		private ItemSortMode sortMode = ItemSortMode.Date;

		protected DateBasedGroupDescription(ItemSortMode sort)
		{
			this.sortMode = sort;
		}

		public override int Compare(object x, object y)
		{
			// Null sorts before any item, and the same reference, two nulls included, compares
			// equal.
			if (x == y)
			{
				return 0;
			}
			if (x == null)
			{
				return -1;
			}
			if (y == null)
			{
				return 1;
			}
			
			// These casts throw InvalidCastException when an object is not an IUIMediaItem.
			var leftItem = (Ellemex.MediaLibrary.IUIMediaItem)x;
			var rightItem = (Ellemex.MediaLibrary.IUIMediaItem)y;

			int res = 0;

			// Sorting based on MIDB item time (Creation time) property
			if (sortMode == ItemSortMode.Date)
			{
				res = leftItem.ItemCreationTime.CompareTo(rightItem.ItemCreationTime);
			}
			// Sorting based on Display name property
			else if (sortMode == ItemSortMode.Name)
			{
				res = String.Compare(leftItem.DisplayName, rightItem.DisplayName, StringComparison.OrdinalIgnoreCase);
			}
			// Sorting based on Mime type property
			else if (sortMode == ItemSortMode.Type)
			{
				res = String.Compare(leftItem.MimeType, rightItem.MimeType, StringComparison.OrdinalIgnoreCase);
			}
			// Sorting based on FileName property
			else if (sortMode == ItemSortMode.FileName)
			{
				res = String.Compare(leftItem.FileName, rightItem.FileName, StringComparison.OrdinalIgnoreCase);
			}
			else
			{
				res = leftItem.ItemCreationTime.CompareTo(rightItem.ItemCreationTime);
			}

			if (res == 0)
			{
				// Example: under Name sorting, two items with the same display name are ordered by
				// their hash codes, and the result stays 0 only when those match too.
				res = leftItem.GetHashCode().CompareTo(rightItem.GetHashCode());
			}

			return res;
		}
	}
}
