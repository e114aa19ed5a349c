/*
 * Modal notice that LicenseDialog opens after an upgrade. Its only button closes it with a true
 * result.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Interaction logic for RestartDialog.xaml
    /// </summary>
    public partial class RestartDialog : CommonUI.Controls.ShellDialogWindow
    {
        public RestartDialog()
        {
            InitializeComponent();
            this.DataContext = this;
            this.Owner = Application.Current.MainWindow;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Only OK sets a result here, so any other close, such as from the title bar, is
            // recorded as an explicit false.
            if (!this.DialogResult.HasValue)
            {
                this.DialogResult = false;
            }
            base.OnClosing(e);
        }

        private void okBtn_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
