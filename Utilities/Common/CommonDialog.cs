/*
 * Builds a small WPF window in code: a wrapping text block bound to the structure's MainInfo
 * through a converter that strips tags, and a default OK button labelled from ResourceProvider.
 * The caller shows the window and reads Result afterwards.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Utilities.Common
{
    /// <summary>
    /// A plain message dialog: the structure's main text (its markup tags left out) and an OK
    /// button. OK sets the result to OK; closing it otherwise leaves Cancel.
    /// </summary>
    public class CommonDialog : Window
    {
        public CommonDialog(CommonDialogStructure structure)
        {
            Structure = structure;
            // Cancel is set before any button exists, so Result is never null and every way of
            // closing other than OK leaves Cancel.
            Result = new CommonDialogResult { PressedButton = CommonDialogButtonType.Cancel };
            Title = structure.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var text = new TextBlock { TextWrapping = TextWrapping.Wrap, MaxWidth = 400, Margin = new Thickness(16) };
            // The binding's source is the structure itself rather than the DataContext, so the
            // window needs no DataContext set.
            text.SetBinding(TextBlock.TextProperty, new Binding("MainInfo") { Source = structure, Converter = new MarkupToTextConverter() });
            var ok = new Button { Content = ResourceProvider.LoadString("IDS_OK"), IsDefault = true, MinWidth = 80, Margin = new Thickness(16), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (s, e) =>
            {
                Result.PressedButton = CommonDialogButtonType.OK;
                Close();
            };
            var panel = new StackPanel();
            panel.Children.Add(text);
            panel.Children.Add(ok);
            Content = panel;
        }

        public CommonDialogStructure Structure { get; private set; }

        public CommonDialogResult Result { get; private set; }

        private class MarkupToTextConverter : IValueConverter
        {
            public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Removes anything between angle brackets: "<b>Disk</b> full" becomes "Disk full";
                // entities such as &amp; are left as written.
                return value == null ? null : Regex.Replace((string)value, "<[^>]*>", string.Empty);
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // The text only flows from the structure to the window, so there is nothing to
                // convert back.
                return Binding.DoNothing;
            }
        }
    }
}
