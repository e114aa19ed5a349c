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

        /// <summary>
        /// Depth-first in child order: the first element of the type (or a type derived from it)
        /// wins.
        /// </summary>
        public static FrameworkElement FindChildByType(this FrameworkElement obj, System.Type type)
        {
            if (obj == null)
                return null;

            int count = VisualTreeHelper.GetChildrenCount(obj);
            for (int i = 0; i < count; i++)
            {
                FrameworkElement element = VisualTreeHelper.GetChild(obj, i) as FrameworkElement;
                if (element == null)
                    continue;

                if (type.IsInstanceOfType(element))
                    return element;

                FrameworkElement child = FindChildByType(element, type);
                if (child != null)
                    return child;
            }

            return null;
        }
    

        /// <summary>
        /// The same search as FindChildByName, with the name first.
        /// </summary>
        public static FrameworkElement FindChildFromName(string name, FrameworkElement obj)
        {
            return FindChildByName(obj, name);
        }

        /// <summary>
        /// Up the visual tree (the logical parent where an element has no visual one): the nearest
        /// ancestor with the name wins; the starting element is not tested.
        /// </summary>
        public static FrameworkElement FindParentByName(this FrameworkElement obj, string name)
        {
            DependencyObject current = obj;
            while (current != null)
            {
                DependencyObject parent = (current is Visual || current is System.Windows.Media.Media3D.Visual3D)
                    ? VisualTreeHelper.GetParent(current)
                    : null;
                if (parent == null && current is FrameworkElement)
                    parent = ((FrameworkElement)current).Parent;
                current = parent;
                FrameworkElement element = current as FrameworkElement;
                if (element != null && element.Name == name)
                    return element;
            }
            return null;
        }

        /// <summary>
        /// The same search as FindParentByName, with the name first.
        /// </summary>
        public static FrameworkElement FindParentFromName(string name, FrameworkElement obj)
        {
            return FindParentByName(obj, name);
        }
    }
}
