using System.IO;
using System.Windows;
using CommonUI.Controls;
using Microsoft.Win32;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Tells that a file of the project is missing (its path is shown) and lets the user pick the
    /// file that replaces it: a pick closes the dialog with a true result and NewVideoPath set;
    /// Cancel closes it with a false result.
    /// </summary>
    public partial class BrowseDialog : ShellDialogWindow
    {
        private readonly string _missingPath;

        public BrowseDialog(string missingPath)
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            _missingPath = missingPath ?? string.Empty;
            MissingPathText.Text = _missingPath;
        }

        /// <summary>
        /// The file chosen in place of the missing one.
        /// </summary>
        public string NewVideoPath { get; private set; }

        private void browseBtn_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            string extension = Path.GetExtension(_missingPath);
            if (!string.IsNullOrEmpty(extension))
            {
                dialog.Filter = "*" + extension + "|*" + extension + "|*.*|*.*";
            }
            string folder = Path.GetDirectoryName(_missingPath);
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                dialog.InitialDirectory = folder;
            }
            if (dialog.ShowDialog(this) == true && File.Exists(dialog.FileName))
            {
                NewVideoPath = dialog.FileName;
                DialogResult = true;
                Close();
            }
        }

        private void cancelBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }
}
