/*
 * Attaches a Caption string, null by default, to any element; with no change callback, the class
 * only stores and returns it.
 */
using System.Windows;

namespace CommonUI.Assists
{
    public static class SliderAssist
    {
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.RegisterAttached(
                "Caption",
                typeof(string),
                typeof(SliderAssist),
                new PropertyMetadata(null));

        /// <summary>
        /// Returns null for an element without a caption.
        /// </summary>
        public static string GetCaption(DependencyObject element)
        {
            return (string)element.GetValue(CaptionProperty);
        }

        public static void SetCaption(DependencyObject element, string value)
        {
            element.SetValue(CaptionProperty, value);
        }
    }
}
