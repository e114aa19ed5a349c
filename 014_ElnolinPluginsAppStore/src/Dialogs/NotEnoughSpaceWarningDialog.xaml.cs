/*
 * Code-behind of a modal warning window. The caller builds it through
 * CreateNotEnoughSpaceWarningDialog, shows it, and then reads ReturnValue, plus NewPath when
 * ReturnValue is Browsing. Each button handler sets ReturnValue before it closes the window, so
 * the value read afterwards comes from the last action taken.
 */
namespace Elnolin.Plugins.AppStore.Dialogs
{
    using System.Windows;

    /// <summary>
    /// Warns that the download folder's drive is too small. The user cancels the download, picks
    /// another folder (NewPath) or tries again; closing the window counts as Cancel.
    /// </summary>
    public partial class NotEnoughSpaceWarningDialog : Window
    {
        public NotEnoughSpaceWarningDialog()
        {
            this.InitializeComponent();
            // Set before any button can run, so a window closed from its title bar still reports
            // Cancel.
            this.ReturnValue = NotEnoughSpaceWarningDialogReturnValue.Cancel;
        }

        public NotEnoughSpaceWarningDialogReturnValue ReturnValue { get; private set; }

        public string NewPath { get; private set; }

        public static NotEnoughSpaceWarningDialog CreateNotEnoughSpaceWarningDialog(string content, string prompt)
        {
            var dialog = new NotEnoughSpaceWarningDialog();
            dialog.ContentText.Text = content;
            dialog.PromptText.Text = prompt;
            // WPF refuses an owner window that has not been shown, so the owner is set only when
            // the main window is visible; otherwise the dialog has no owner.
            if (Application.Current != null && Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
            {
                dialog.Owner = Application.Current.MainWindow;
            }

            return dialog;
        }

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            using (var folderDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // Dismissing the folder picker keeps this window open and leaves ReturnValue and
                // NewPath unchanged.
                if (folderDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                this.NewPath = folderDialog.SelectedPath;
            }

            this.ReturnValue = NotEnoughSpaceWarningDialogReturnValue.Browsing;
            this.Close();
        }

        private void TryAgainButton_Click(object sender, RoutedEventArgs e)
        {
            this.ReturnValue = NotEnoughSpaceWarningDialogReturnValue.TryAgain;
            this.Close();
        }
    }
}
