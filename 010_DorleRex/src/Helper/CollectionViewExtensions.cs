/*
 * Extension helpers for WPF collection views: they build a view over any enumerable, optionally
 * filtered, or over an enum's values, map an item or a flat index to its group, and position the
 * current item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace DorleRex.Helper
{
	public static class CollectionViewExtensions
	{
		/// <summary>
		/// Filter is called with each item and keeps those for which it returns true.
		/// </summary>
		public static ICollectionView CreateView(this IEnumerable collectionSource, Predicate<object> filter)
		{
			ICollectionView collectionView = collectionSource.CreateView();
			collectionView.Filter = filter;
			return collectionView;
		}

		public static ICollectionView CreateView(this IEnumerable collectionSource)
		{
			CollectionViewSource collectionViewSource = new CollectionViewSource();
			collectionViewSource.Source = collectionSource;
			return collectionViewSource.View;
		}

		/// <summary>
		/// For an enum, the view lists its values with the first one current; any other type yields
		/// a view over an empty string list instead of throwing.
		/// </summary>
		public static ICollectionView CreateViewFromEnum(Type enumType)
		{
			if (enumType == null) {
				throw new ArgumentNullException("enumType");
			}
			if (enumType.IsEnum) {
				ICollectionView iCollectionView = CollectionViewExtensions.CreateView(Enum.GetValues(enumType));
				iCollectionView.MoveCurrentToFirst();
				return iCollectionView;
			}
			return CollectionViewExtensions.CreateView(new List<string>());
		}

		/// <summary>
		/// Only the first group description at level 0 is used, so the item is matched to a
		/// top-level group by name; no match gives null.
		/// </summary>
		public static CollectionViewGroup GetGroupFromCurrentItem(this ICollectionView view, object currentItem)
		{
			if (view == null) {
				return null;
			}
			if (currentItem == null) {
				return null;
			}
			object groupName = view.GroupDescriptions[0].GroupNameFromItem(currentItem, 0, CultureInfo.CurrentCulture);
			return view.Groups.Cast<CollectionViewGroup>().FirstOrDefault((CollectionViewGroup group)  =>  group.Name.Equals(groupName));
		}

		/// <summary>
		/// Each group's count is subtracted in turn: with groups of 3 and 5 items, index 4 skips
		/// the first group (4-3=1) and returns 1. An index past all items gives -1.
		/// </summary>
		public static int GetGroupIndexFromItemIndex(this ICollectionView view, int itemIndex)
		{
			if (view != null) {
				int groupIndex = 0;
				foreach (CollectionViewGroup group in view.Groups) {
					if (itemIndex < group.ItemCount) {
						return groupIndex;
					}
					groupIndex++;
					itemIndex -= group.ItemCount;
				}
			}
			return -1;
		}

		/// <summary>
		/// A null item or one the view does not contain moves to the first item.
		/// </summary>
		public static void MoveCurrentToItemOrFirst(this ICollectionView view, object item)
		{
			if (view == null) {
				throw new ArgumentNullException("view");
			}
			if (item != null && view.Contains(item)) {
				view.MoveCurrentTo(item);
			}
			else {
				view.MoveCurrentToFirst();
			}
		}

		public static bool IsNullOrEmpty(this ICollectionView self)
		{
			return self == null || self.IsEmpty;
		}
	}
}
