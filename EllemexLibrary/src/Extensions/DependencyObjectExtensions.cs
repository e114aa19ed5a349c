using System;
using System.Windows;
using System.Windows.Media;

namespace Ellemex.Library.Extensions
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// The nearest ancestor of type T, or null.
        /// </summary>
        public static T TryFindAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            return item.TryFindAncestor<T>(null, x => true);
        }

        /// <summary>
        /// The item itself when it is a T, else its nearest ancestor of type T, or null.
        /// </summary>
        public static T TryFindSelfOrAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            return item as T ?? item.TryFindAncestor<T>();
        }

        /// <summary>
        /// The nearest ancestor of type T that matches, or null.
        /// </summary>
        public static T TryFindAncestor<T>(this DependencyObject item, Predicate<T> match) where T : DependencyObject
        {
            return item.TryFindAncestor<T>(null, match);
        }

        /// <summary>
        /// The nearest ancestor of type T that matches, below commonAncestor: the walk up the visual
        /// tree (the logical tree for elements that are no Visual) starts at the item's parent and
        /// stops, giving null, on reaching commonAncestor.
        /// </summary>
        public static T TryFindAncestor<T>(this DependencyObject item, DependencyObject commonAncestor, Predicate<T> match) where T : DependencyObject
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }
            while (item != null)
            {
                item = item is Visual ? VisualTreeHelper.GetParent(item) : LogicalTreeHelper.GetParent(item);
                if (item == null || item == commonAncestor)
                {
                    return null;
                }
                T candidate = item as T;
                if (candidate != null && match(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }
    }
}
