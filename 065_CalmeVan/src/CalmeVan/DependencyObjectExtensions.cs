using System;
using System.Windows;
using System.Windows.Media;

namespace CalmeVan
{
    /// <summary>
    /// Walks up the tree, using visual parents for Visual nodes and logical parents for the rest.
    /// Content elements that are not visuals can still reach their host this way.
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Searches all ancestors
        /// </summary>
        public static T TryFindAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            return item.TryFindAncestor<T>(x => true);
        }

        /// <summary>
        /// Searches all ancestors, matching the first item of type T with condition
        /// </summary>
        public static T TryFindAncestor<T>(this DependencyObject item, Predicate<T> match) where T : DependencyObject
        {
            return item.TryFindAncestor<T>(null, match);
        }

        /// <summary>
        /// Searches all ancestors, matching the first item of type T with condition, 
        /// But search up to (and not including) the commonAncestor.
        /// </summary>
        public static T TryFindAncestor<T>(this DependencyObject item, DependencyObject commonAncestor, Predicate<T> match) where T : DependencyObject
        {
            if (match == null) throw new ArgumentNullException("match");

            // The starting item itself is never tested, because the step to the parent comes
            // before the match.
            while (item != null)
            {
                if (item is Visual)
                {
                    item = VisualTreeHelper.GetParent(item);
                }
                else
                {
                    item = LogicalTreeHelper.GetParent(item);
                }

                // With a null commonAncestor this also ends the walk at the root, where the parent
                // is null.
                if (item == commonAncestor)
                    return null;

                var result = item as T;
                if (result != null && match(result))
                    return result;
            }
            return null;
        }

        /// <summary>
        /// Searches itself and all ancestors
        /// </summary>
        public static T TryFindSelfOrAncestor<T>(this DependencyObject item) where T : DependencyObject
        {
            // Returns item itself when it is already a T. Otherwise searches from its parent.
            var result = item as T;
            if (result != null)
                return result;

            return item.TryFindAncestor<T>();
        }
    }
}
