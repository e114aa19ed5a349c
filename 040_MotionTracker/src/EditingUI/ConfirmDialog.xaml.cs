using System.Windows;
using CommonUI.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Asks a yes/no question with a way out: Yes and No close the dialog with a true result and
    /// say which was chosen (ConfirmYes); Cancel closes it with a false result.
    /// </summary>
    public partial class ConfirmDialog : ShellDialogWindow
    {
        public ConfirmDialog()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        public string Message
        {
            get { return MessageText.Text; }
            set { MessageText.Text = value; }
        }

        public bool ConfirmYes { get; private set; }

        private void yesBtn_Click(object sender, RoutedEventArgs e)
        {
            ConfirmYes = true;
            DialogResult = true;
            Close();
        }

        private void noBtn_Click(object sender, RoutedEventArgs e)
        {
            ConfirmYes = false;
            DialogResult = true;
            Close();
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
