using System;
using System.ComponentModel;

namespace Ellemex.Library.Extensions
{
    public static class CollectionViewExtensions
    {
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
    }
}
