/*
 * Tells the user that a feature needs sign-in and offers to start the external launcher; closing
 * or cancelling returns false. Choosing launch closes this dialog with true, then waits on a modal
 * SignInConfirmDialog and refreshes the main window's license and account state.
 */
namespace DorleRex.Dialog
{
    using DorleRex.Helper;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for FreeVersionFeatureDialog.xaml.
    /// </summary>
    public partial class FreeVersionFeatureDialog : CommonUI.Controls.ShellDialogWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FreeVersionFeatureDialog"/> class.
        /// </summary>
        public FreeVersionFeatureDialog()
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

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void LauchstartBtn_Click(object sender, RoutedEventArgs e)
        {
            // This dialog is closed before the confirmation dialog opens, so the confirmation is
            // owned by whichever window is active at that moment.
            LicenseHelper.LaunchEllemexStart(null);
            this.DialogResult = true;
            this.Close();

            //Waiting sign-in status
            MainWindow app = Application.Current.MainWindow as MainWindow;
            var dlg = new SignInConfirmDialog();
            dlg.Owner = Application.Current.FindActiveWindow();
            // ShowDialog blocks until the confirmation dialog closes, so the license and account
            // refresh below runs only after that.
            dlg.ShowDialog();

            app.UpdateLicenseAndAccount();
        }
    }
}
