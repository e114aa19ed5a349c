using System.Windows;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// The scan's progress: a line of text on each side above a bar that takes a fraction (0 to 1)
    /// or runs without an end. Cancel closes it; the owner decides whether the close goes through.
    /// </summary>
    public partial class ProgressDialog
    {
        public ProgressDialog()
        {
            InitializeComponent();
        }

        public void SwichtoProgressIndeterminate()
        {
            progressBar.IsIndeterminate = true;
        }

        public void SwichtoProgressNormal()
        {
            progressBar.IsIndeterminate = false;
        }

        public void SetLeftTextOfProgressBar(string text)
        {
            leftText.Text = text;
        }

        public void SetRightTextOfProgressBar(string text)
        {
            RightText.Text = text;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
