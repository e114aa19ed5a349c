/*
 * Offers the free-version user a choice to upgrade, sign in or continue. DialogResult reports
 * whether an action was taken: it is true after upgrade or sign-in and false after close or
 * continue.
 */
namespace DorleRex.Dialog
{
    using System.Windows;
    using System.Windows.Input;
    using DorleRex.Helper;

    /// <summary>
    /// this dialog is used for invoke upgrade link in UI.
    /// </summary>
    public partial class FreeVersionDialog : CommonUI.Controls.ShellDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FreeVersionDialog"/> class.
        /// </summary>
        public FreeVersionDialog()
        {
            this.InitializeComponent();
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void UpgradeBtn_Click(object sender, RoutedEventArgs e)
        {
            var app = Application.Current.MainWindow as MainWindow;
            // The purchase link is fetched through the main window only when it has not been
            // loaded yet.
            if (string.IsNullOrEmpty(app.NSRProlink))
            {
                app.GetPurchaseLink();
            }

            // Opens the purchase page through the main window, then closes with DialogResult true.
            app.OpenPurchaseLink(app.NSRProlink, "http://www.vendor.example/redir.php?id=15620");
            this.DialogResult = true;
            this.Close();
        }

        private void ContinueBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void Signin_Click(object sender, RoutedEventArgs e)
        {
            // Sign-in starts the external launcher with no argument and counts as an action taken.
            LicenseHelper.LaunchEllemexStart(null);
            this.DialogResult = true;
            this.Close();
        }
    }
}
