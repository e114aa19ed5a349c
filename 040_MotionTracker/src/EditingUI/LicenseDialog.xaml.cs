/*
 * Modal license prompt that shows a bindable title and message and offers an upgrade or a cancel.
 * Upgrade calls LicenseHelper.BuyNow, closes this dialog with a true result, then opens
 * RestartDialog modally. Cancel, or any other way of closing, gives a false result.
 */
using SelleVan.Common;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for LicenseDialog.xaml
    /// </summary>
    public partial class LicenseDialog : CommonUI.Controls.ShellDialogWindow
    {
        /// <summary>
        /// These are registered as dependency properties, so a caller can set MessageTitle and
        /// Message after construction and bindings still update, because the window is its own
        /// DataContext.
        /// </summary>
        public static readonly DependencyProperty MessageTitleProperty =
            DependencyProperty.Register("MessageTitle", typeof(string), typeof(LicenseDialog));

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(LicenseDialog));

        public LicenseDialog()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Owner = Application.Current.MainWindow;
        }

        public string MessageTitle
        {
            get { return (string)GetValue(MessageTitleProperty); }
            set { SetValue(MessageTitleProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing by any route other than the two buttons leaves DialogResult unset, so it is
            // forced to an explicit false here.
            if (!this.DialogResult.HasValue)
            {
                this.DialogResult = false;
            }
            base.OnClosing(e);
        }

        private void UpgradeBtn_Click(object sender, RoutedEventArgs e)
        {
            LicenseHelper.BuyNow();
            // DialogResult is set to true before Close, so the check in OnClosing leaves it alone.
            this.DialogResult = true;
            this.Close();
            // The restart dialog opens only after this dialog has closed. Because it is shown
            // modally, this handler does not return until the restart prompt is dismissed.
            var restartDlg = new RestartDialog();
            restartDlg.ShowDialog();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
