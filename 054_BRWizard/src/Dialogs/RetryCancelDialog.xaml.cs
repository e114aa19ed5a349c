/*
 * Dialog whose Retry button sets DialogResult to true and closes it; this code sets no result for
 * cancelling.
 */
using System.Windows;
using System.Windows.Controls;

namespace BRWizard.Dialogs
{
    public partial class RetryCancelDialog : Ellemex.Framework.UXLibrary.Controls.ToolWindow
    {
        public RetryCancelDialog()
        {
            InitializeComponent();
        }
        private void Retry_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
