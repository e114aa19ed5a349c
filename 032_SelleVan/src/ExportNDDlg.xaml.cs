/*
 * Shows a profile dialog whose controls bind to a view model built from the given format and
 * profile names. The OK button closes it as accepted, and its load and unload events pass straight
 * to the base class hooks.
 */
using System.Windows;
using System.Windows.Controls;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Interaction logic for ExportNDDlg.xaml
    /// </summary>
    public partial class ExportNDDlg : BaseProfileDlg
    {
        public ExportNDDlg(string formatName, string profileName)
        {
            InitializeComponent();

            // The view model gets both names unchanged and serves as the source for every XAML
            // binding here.
            DataContext = new NDProfileViewModel(formatName, profileName);

            Owner = AppSolution.MainWindow;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Sets an accepted result so the opener can tell OK apart from a cancel.
            DialogResult = true;

            this.Close();
        }

        private void ToolWindow_Loaded(object sender, RoutedEventArgs e)
        {
            OnLoaded();
        }

        private void ToolWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            OnUnLoaded();
        }
    }
}
