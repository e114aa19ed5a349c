using System.Windows;
using System.Windows.Controls;

namespace Ellemex.Recode.Dialogs
{
    /// <summary>
    /// A dialog with a text and the buttons its structure names; Result tells which one was pressed.
    /// </summary>
    public class CommonDlg : Window
    {
        public CommonDlg(CommonDialogStructure structure)
        {
            Result = new CommonDialogResult { PressedButton = CommonDialogButtonType.Cancel };
            Title = structure.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            if (structure.Buttons != null)
            {
                foreach (CommonDialogButtonStructure item in structure.Buttons)
                {
                    Button button = new Button { Content = item.Content, Tag = item.Type, IsCancel = item.Type == CommonDialogButtonType.Cancel };
                    if (!string.IsNullOrEmpty(item.Margin))
                    {
                        button.Margin = (Thickness)new ThicknessConverter().ConvertFromInvariantString(item.Margin);
                    }
                    button.Click += OnButtonClick;
                    buttons.Children.Add(button);
                }
            }

            StackPanel panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = structure.MainInfo, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(buttons);
            Content = panel;
        }

        public CommonDialogResult Result { get; private set; }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            Result.PressedButton = (CommonDialogButtonType)((Button)sender).Tag;
            Close();
        }
    }
}
