/*
 * Attaches a placeholder string and a validation-error flag to elements. Only the flag has an
 * effect here: whenever it changes on a NumericUpDown, it is forwarded to
 * NumericUpDown.ApplyValidationError.
 */
using System.Windows;
using CommonUI.Controls;

namespace CommonUI.Assists
{
    /// <summary>
    /// NumericUpDown 控件的附加属性助手
    /// </summary>
    public static class NumericUpDownAssist
    {
        /// <summary>
        /// Placeholder defaults to null and has no callback; nothing in this class reads it.
        /// </summary>
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.RegisterAttached(
                "Placeholder",
                typeof(string),
                typeof(NumericUpDownAssist),
                new PropertyMetadata(null));

        public static readonly DependencyProperty HasValidationErrorProperty =
            DependencyProperty.RegisterAttached(
                "HasValidationError",
                typeof(bool),
                typeof(NumericUpDownAssist),
                new PropertyMetadata(false, OnHasValidationErrorChanged));

        /// <summary>
        /// Runs only when the value actually changes, so the default false is never forwarded and
        /// setting true twice calls ApplyValidationError once; on any other element the flag is
        /// just stored.
        /// </summary>
        private static void OnHasValidationErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumericUpDown numeric)
            {
                numeric.ApplyValidationError((bool)e.NewValue);
            }
        }

        public static string GetPlaceholder(DependencyObject element)
        {
            return (string)element.GetValue(PlaceholderProperty);
        }

        public static void SetPlaceholder(DependencyObject element, string value)
        {
            element.SetValue(PlaceholderProperty, value);
        }

        public static bool GetHasValidationError(DependencyObject element)
        {
            return (bool)element.GetValue(HasValidationErrorProperty);
        }

        public static void SetHasValidationError(DependencyObject element, bool value)
        {
            element.SetValue(HasValidationErrorProperty, value);
        }
    }
}
