/*
 * Searches a visual tree for the first element of a requested type.
 */
using System.Windows;
using System.Windows.Media;

namespace BackItUp.Theme.Extensions
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The first descendant of type T, depth first; null when there is none.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // A child is tested before its own descendants, and the whole subtree of one child
                // is searched before its next sibling. For a Grid whose children are
                // Border(TextBox A) and TextBox B, asking for TextBox returns A.
                T found = child as T ?? child.FindVisualChild<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
