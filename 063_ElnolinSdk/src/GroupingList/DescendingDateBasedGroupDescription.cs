/*
 * Orders media items like its base class but reverses creation-time sorting, so the newest item
 * comes first. Name, MIME type and file name sorting stay ascending, and the hash-code tie-break
 * is not reversed.
 */
using System;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.GroupingList
{
	public abstract class DescendingDateBasedGroupDescription : DateBasedGroupDescription
	{
		/// <summary>
		/// This private field is separate from the base class's own field, and the constructor sets
		/// both to the same mode.
		/// </summary>
		private ItemSortMode sortMode = ItemSortMode.Date;

		protected DescendingDateBasedGroupDescription(ItemSortMode sort)
			: base(sort)
		{
			this.sortMode = sort;
		}

		public override int Compare(object x, object y)
		{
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

			var leftItem = (Ellemex.MediaLibrary.IUIMediaItem)x;
			var rightItem = (Ellemex.MediaLibrary.IUIMediaItem)y;
			
			int res = 0;
			// Sorting based on MIDB item time (Creation time) property
			if (sortMode == ItemSortMode.Date)
			{
				// Negating the comparison makes a later creation time sort first.
				res = -leftItem.ItemCreationTime.CompareTo(rightItem.ItemCreationTime);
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
				res = -leftItem.ItemCreationTime.CompareTo(rightItem.ItemCreationTime);
			}

			if (res == 0)
			{
				// Example: two items created at the same instant come out in ascending hash-code
				// order, just as in the base class.
				res = leftItem.GetHashCode().CompareTo(rightItem.GetHashCode());
			}

			return res;

		}
	}
}
