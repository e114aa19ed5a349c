using System.Windows;

namespace CommonUI.Controls
{
    /// <summary>
    /// Attached settings for elements in a shell dialog footer.
    /// </summary>
    public static class ShellDialogFooter
    {
        /// <summary>
        /// Marks an element (e.g. a check box) that the footer layout keeps on the left, with the
        /// buttons aligned right beside it.
        /// </summary>
        public static readonly DependencyProperty IsLeadingContentProperty =
            DependencyProperty.RegisterAttached(
                "IsLeadingContent",
                typeof(bool),
                typeof(ShellDialogFooter),
                new PropertyMetadata(false));

        public static bool GetIsLeadingContent(DependencyObject element)
        {
            return (bool)element.GetValue(IsLeadingContentProperty);
        }

        public static void SetIsLeadingContent(DependencyObject element, bool value)
        {
            element.SetValue(IsLeadingContentProperty, value);
        }
    }
}
