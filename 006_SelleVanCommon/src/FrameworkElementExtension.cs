using System.Windows;
using System.Windows.Media;

namespace SelleVan.Common
{
    /// <summary>
    /// Visual-tree lookups; a child search never tests the starting element.
    /// </summary>
    public static class FrameworkElementExtension
    {
        /// <summary>
        /// Depth-first in child order: the first element with the name wins.
        /// </summary>
        public static FrameworkElement FindChildByName(this FrameworkElement obj, string name)
        {
            if (obj == null)
                return null;

            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                FrameworkElement element = VisualTreeHelper.GetChild(obj, i) as FrameworkElement;
                if (element == null)
                    continue;

                if (element.Name == name)
                    return element;

                FrameworkElement child = FindChildByName(element, name);
                if (child != null)
                    return child;
            }

            return null;
        }
    }
}
