/*
 * Shows a modal warning with a message and two choices, and reports which choice the user picked.
 * OpenDialog builds a fresh window, resets the shared result to Cancel, shows the window modally
 * and returns the result once ShowDialog returns. The Try and not-copy button handlers write Try
 * or Ignore into that static result and close the window through CloseDialog, so closing it any
 * other way leaves Cancel. Because the window and the result are static, only one dialog can be
 * tracked at a time.
 */
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Library.Extensions;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// Interaction logic for InvalidFilesWarningDialog.xaml
    /// </summary>
    public partial class InvalidFilesWarningDialog : ToolWindow
    {
        public static readonly DependencyProperty MessageTextProperty = DependencyProperty.Register(
            "MessageText",
            typeof(string),
            typeof(InvalidFilesWarningDialog)
        );

        public static readonly DependencyProperty NotCopyTextProperty = DependencyProperty.Register(
            "NotCopyText",
            typeof(string),
            typeof(InvalidFilesWarningDialog)
        );

        /// <summary>
        /// Shared between the static OpenDialog and the instance button handlers; it holds the
        /// window currently shown, or null once CloseDialog has run.
        /// </summary>
        private static InvalidFilesWarningDialog dialog = null;
        private static SelectionResult result;

        public InvalidFilesWarningDialog()
        {
            InitializeComponent();
            DataContext = this;
            // Centers horizontally over the main window using its actual width; the vertical
            // position subtracts a fixed offset from the main window's center instead of using
            // this window's height.
            this.Left = Application.Current.MainWindow.Left +
                        Application.Current.MainWindow.ActualWidth / 2 - this.Width / 2;
            this.Top = Application.Current.MainWindow.Top +
                       Application.Current.MainWindow.ActualHeight / 2 - 231;
        }

        public static SelectionResult OpenDialog(string title, string message, string buttonContent)
        {
            dialog = new InvalidFilesWarningDialog();
            result = SelectionResult.Cancel;
            dialog.Owner = Application.Current.FindActiveWindow();
            dialog.Title = title;
            dialog.MessageText = message;
            dialog.NotCopyText = buttonContent;
            dialog.ShowDialog();
            return result;
        }

        private static void CloseDialog()
        {
            if (dialog != null)
            {
                dialog.Close();
                dialog = null;
            }
        }

        private void TryButton_Click(object sender, RoutedEventArgs e)
        {
            result = SelectionResult.Try;
            CloseDialog();
        }

        private void NotCopyButton_Click(object sender, RoutedEventArgs e)
        {
            result = SelectionResult.Ignore;
            CloseDialog();
        }

        public string MessageText
        {
            get
            {
                return (string)GetValue(MessageTextProperty);
            }
            set
            {
                SetValue(MessageTextProperty, value);
            }
        }

        public string NotCopyText
        {
            get
            {
                return (string)GetValue(NotCopyTextProperty);
            }
            set
            {
                SetValue(NotCopyTextProperty, value);
            }
        }
    }
}
