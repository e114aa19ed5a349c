namespace DorleRex.Dialog
{
    using System.Windows;

    /// <summary>
    /// Waits while the user signs in through Ellemex Start: it stays open until the user says the
    /// sign-in is done (or closes it), after which the caller reads the licence and account again.
    /// </summary>
    public partial class SignInConfirmDialog : CommonUI.Controls.ShellDialogWindow
    {
        public SignInConfirmDialog()
        {
            this.InitializeComponent();
        }

        private void SignedInBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
