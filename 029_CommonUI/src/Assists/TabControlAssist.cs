/*
 * Registers a nullable VerticalAlignment attached property, ContentVerticalAlignment, with null as
 * its default, together with the static accessor pair WPF requires for attached properties. Null
 * means no alignment has been chosen. This keeps it distinct from every enum value, so a reader
 * can tell an unset element apart from one set to Top.
 */
using System.Windows;

namespace CommonUI.Assists
{
    /// <summary>
    /// TabControl 辅助属性
    /// </summary>
    public static class TabControlAssist
    {
        /// <summary>
        /// 内容垂直对齐附加属性
        /// </summary>
        public static readonly DependencyProperty ContentVerticalAlignmentProperty =
            DependencyProperty.RegisterAttached(
                "ContentVerticalAlignment",
                typeof(VerticalAlignment?),
                typeof(TabControlAssist),
                new PropertyMetadata(null));

        /// <summary>
        /// 获取内容垂直对齐方式
        /// </summary>
        /// <param name="element">依赖对象</param>
        public static VerticalAlignment? GetContentVerticalAlignment(DependencyObject element)
        {
            // The cast unboxes to a nullable, so an element that never had the property set yields
            // the null default.
            return (VerticalAlignment?)element.GetValue(ContentVerticalAlignmentProperty);
        }

        /// <summary>
        /// 设置内容垂直对齐方式
        /// </summary>
        /// <param name="element">依赖对象</param>
        /// <param name="value">垂直对齐值</param>
        public static void SetContentVerticalAlignment(DependencyObject element, VerticalAlignment? value)
        {
            // Passing null stores null as a local value rather than clearing it.
            element.SetValue(ContentVerticalAlignmentProperty, value);
        }
    }
}
