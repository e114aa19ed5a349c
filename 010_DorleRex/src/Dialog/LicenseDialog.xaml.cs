/*
 * Code-behind for a draggable license dialog whose title and message are bindable properties.
 * Close and cancel both end the dialog with a false result. Upgrade makes sure the main window has
 * a purchase link, opens it, closes with a true result, and then shows a restart notice.
 */
using DorleRex.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonUI.Controls;

namespace DorleRex.Dialog
{
    /// <summary>
    /// LicenseDialog.xaml 的交互逻辑
    /// </summary>
    public partial class LicenseDialog : ShellDialogWindow
    {
        public static readonly DependencyProperty MessageTitleProperty =
           DependencyProperty.Register("MessageTitle", typeof(string), typeof(LicenseDialog));
        public string MessageTitle
        {
            get { return (string)GetValue(MessageTitleProperty); }
            set { SetValue(MessageTitleProperty, value); }
        }

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(LicenseDialog));
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public LicenseDialog()
        {
            // Set before InitializeComponent so the XAML bindings to MessageTitle and Message
            // resolve against this dialog itself.
            this.DataContext = this;
            InitializeComponent();
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove throws unless the left mouse button is down, so plain mouse movement is
            // ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void UpgradeBtn_Click(object sender, RoutedEventArgs e)
        {
            MainWindow main = Application.Current.MainWindow as MainWindow;
            // The link is fetched only while NSRProlink is null or empty, so a link already known
            // is reused.
            if (string.IsNullOrEmpty(main.NSRProlink))
            {
                main.GetPurchaseLink();
            }
            
            main.OpenPurchaseLink(main.NSRProlink, "http://www.vendor.example/redir.php?id=15620");
            DialogResult = true;
            Close();

            // This runs after Close returns, so the notice appears once the dialog is gone.
            UXMessageBox.Show(Strings.IDS_PURCHASED_RESTART, Strings.IDS_APPLICATION_TITLE, MessageBoxButton.OK);
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
