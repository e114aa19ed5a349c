using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace Ellemex.Library.Extensions
{
    public static class CollectionViewExtensions
    {
        /// <summary>
        /// A view of the enum's values (choices such as filter or sort modes), positioned on the
        /// first one.
        /// </summary>
        public static ICollectionView CreateViewFromEnum(this Type enumType)
        {
            if (enumType == null)
            {
                throw new ArgumentNullException("enumType");
            }
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("Not an enum type.", "enumType");
            }

            // An alias (a second name for a value) is one choice, listed once.
            ICollectionView view = new ListCollectionView(Enum.GetValues(enumType).Cast<object>().Distinct().ToList());
            view.MoveCurrentToFirst();
            return view;
        }

        /// <summary>
        /// Makes the item the view's current item; the first item when the item is null or not in
        /// the view.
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
            }
            else
            {
                view.MoveCurrentToFirst();
            }
        }

        /// <summary>
        /// The top-level group (by the view's first group description) that holds the item; null
        /// for a null view or item.
        /// </summary>
        public static CollectionViewGroup GetGroupFromCurrentItem(this ICollectionView view, object currentItem)
        {
            if (view == null || currentItem == null)
            {
                return null;
            }
            object groupName = view.GroupDescriptions[0].GroupNameFromItem(currentItem, 0, CultureInfo.CurrentCulture);
            return view.Groups.Cast<CollectionViewGroup>().FirstOrDefault(group => Equals(group.Name, groupName));
        }
    }
}
