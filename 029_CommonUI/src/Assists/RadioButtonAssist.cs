/*
 * Attaches a StretchContent flag, false by default, to any element; with no change callback or
 * metadata option, this class only stores it.
 */
using System.Windows;

namespace CommonUI.Assists
{
    public static class RadioButtonAssist
    {
        public static readonly DependencyProperty StretchContentProperty =
            DependencyProperty.RegisterAttached(
                "StretchContent",
                typeof(bool),
                typeof(RadioButtonAssist),
                new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Returns false for elements that never set it.
        /// </summary>
        public static bool GetStretchContent(DependencyObject element)
        {
            return (bool)element.GetValue(StretchContentProperty);
        }

        public static void SetStretchContent(DependencyObject element, bool value)
        {
            element.SetValue(StretchContentProperty, value);
        }
    }
}
