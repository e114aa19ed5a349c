/*
 * Attaches a ShowDivider flag to any element; it defaults to true and has no change callback, so
 * this class only stores it.
 */
using System.Windows;
using CommonUI.Controls;

namespace CommonUI.Assists
{
    public static class MenuButtonAssist
    {
        /// <summary>
        /// An element that never sets the flag reads true.
        /// </summary>
        public static readonly DependencyProperty ShowDividerProperty =
            DependencyProperty.RegisterAttached(
                "ShowDivider",
                typeof(bool),
                typeof(MenuButtonAssist),
                new PropertyMetadata(true));

        public static bool GetShowDivider(DependencyObject element)
        {
            return (bool)element.GetValue(ShowDividerProperty);
        }

        public static void SetShowDivider(DependencyObject element, bool value)
        {
            element.SetValue(ShowDividerProperty, value);
        }
    }
}
