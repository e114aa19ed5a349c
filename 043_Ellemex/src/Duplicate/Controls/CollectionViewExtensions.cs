/*
 * Wraps WPF collection views: CreateView builds a view over any sequence through a new
 * CollectionViewSource, optionally filtered, and CreateViewFromEnum uses it to list an enum's
 * values with the first one current. The other extensions move the current position and map items
 * and flat indices onto the view's groups.
 */
using System;
using System.Linq;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Data;
using System.Globalization;

namespace Ellemex.Duplicate.Controls
{
    public static class CollectionViewExtensions
    {
        public static ICollectionView CreateView(this IEnumerable collectionSource, Predicate<object> filter)
        {
            ICollectionView result = collectionSource.CreateView();
            result.Filter = filter;
            return result;
        }

        public static ICollectionView CreateView(this IEnumerable collectionSource)
        {
            return new CollectionViewSource()
            {
                Source = collectionSource
            }.View;
        }

        /// <summary>
        /// A non-enum type is reported through Trace.Fail and still yields a view, over an empty
        /// list, so callers never get null back for it; only a null type throws.
        /// </summary>
        public static ICollectionView CreateViewFromEnum(Type enumType)
        {
            if (enumType == null)
            {
                throw new ArgumentNullException("enumType");
            }

            if (enumType.IsEnum)
            {
                ICollectionView result = CreateView(Enum.GetValues(enumType));
                result.MoveCurrentToFirst();
                return result;
            }

            Trace.Fail("Invalid state.");

            return CreateView(new List<string>());
        }

        /// <summary>
        /// Needs at least one group description, of which only the first is used at level 0;
        /// returns null for a null view or item, or when no top-level group's Name equals the
        /// computed name.
        /// </summary>
        public static CollectionViewGroup GetGroupFromCurrentItem(this ICollectionView view, object currentItem)
        {
            if (view != null && currentItem != null)
            {
                object groupName = view.GroupDescriptions[0].GroupNameFromItem(currentItem, 0, CultureInfo.CurrentCulture);
                return view.Groups.Cast<CollectionViewGroup>().FirstOrDefault(group => group.Name.Equals(groupName));
            }
          
            return null;
        }

        /// <summary>
        /// Subtracts each group's ItemCount until the index falls inside one. With group counts 3,
        /// 2, 4 and itemIndex 4: 4 is not below 3, so the index drops to 1 for group 1, where 1
        /// &lt; 2 returns 1. An index at or past the total returns -1.
        /// </summary>
        public static int GetGroupIndexFromItemIndex(this ICollectionView view, int itemIndex)
        {
            if (view != null)
            {
                int i = 0;
                foreach (CollectionViewGroup group in view.Groups)
                {
                    if (itemIndex < group.ItemCount)
                    {
                        return i;
                    }
                    i++;
                    itemIndex -= group.ItemCount;
                }
            }

            return -1;
        }

        /// <summary>
        /// A null item or one the view does not contain falls back to the first item; on an empty
        /// view the position ends before the start.
        /// </summary>
        public static void MoveCurrentToItemOrFirst(this ICollectionView view, object item)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }

            if (item != null && view.Contains(item))
            {
                view.MoveCurrentTo(item);
                return;
            }

            view.MoveCurrentToFirst();
        }

        public static bool IsNullOrEmpty(this ICollectionView self)
        {
            return self == null || self.IsEmpty;
        }
    }
}
