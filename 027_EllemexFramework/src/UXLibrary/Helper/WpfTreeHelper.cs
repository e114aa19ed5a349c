/*
 * Searches the WPF visual tree through VisualTreeHelper, by element name downward and by type
 * upward.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Helper
{
    public static class WpfTreeHelper
    {
        /// <summary>
        /// Appends every descendant FrameworkElement with the given name to result in depth-first
        /// pre-order; matches nested inside other matches are added too, and parent itself is never
        /// tested.
        /// </summary>
        public static void FindVisualChildren(DependencyObject parent, string theName, List<object> result)
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is FrameworkElement element && element.Name == theName)
                {
                    result.Add(element);
                }
                FindVisualChildren(child, theName, result);
            }
        }

        /// <summary>
        /// Starts at the parent of child, so child itself is never returned, and gives the nearest
        /// ancestor of type T, or null once the root is passed.
        /// </summary>
        public static T FindTypedParent<T>(DependencyObject child) where T : FrameworkElement
        {
            var parent = VisualTreeHelper.GetParent(child);

            if (parent is T found)
            {
                return found;
            }

            if (parent == null)
            {
                return null;
            }

            return FindTypedParent<T>(parent);
        }

        /// <summary>
        /// Returns the first element in depth-first order that has the name and is a T; an element
        /// with the name but another type is skipped while its children are still searched, and
        /// later matches are not looked for.
        /// </summary>
        public static T FindUniqueTypedChildByName<T>(DependencyObject parent, string name) where T : FrameworkElement
        {
            var childrenCount = VisualTreeHelper.GetChildrenCount(parent);

            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is FrameworkElement element && element.Name == name && child is T found)
                {
                    return found;
                }

                var childResult = FindUniqueTypedChildByName<T>(child, name);
                if (childResult != null)
                {
                    return childResult;
                }
            }

            return null;
        }
    }
}
