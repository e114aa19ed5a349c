using System.Windows;
using System.Windows.Media;

namespace CalmeVan.Extensions
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The first descendant of type T in the visual tree, searched depth first in child order;
        /// null when there is none. The element itself is not tested.
        /// </summary>
        public static T GetFirstVisualChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var result = child as T ?? child.GetFirstVisualChild<T>();
                if (result != null)
                    return result;
            }
            return null;
        }
    }
}
