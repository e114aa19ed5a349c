/*
 * Dialog that binds a view model built from the given format and profile names, closes with
 * DialogResult true on OK, and forwards its Loaded and Unloaded events to the base dialog's hooks.
 */
using System.Windows;

namespace SelleVan
{
    /// <summary>
    /// ExportWMVDlg.xaml 的交互逻辑
    /// </summary>
    public partial class ExportWMVDlg : BaseProfileDlg
    {
        public ExportWMVDlg(string formatName, string profileName)
        {
            this.InitializeComponent();

            // The view model is the binding source for the dialog's XAML.
            DataContext = new NDProfileViewModel(formatName, profileName);
            Owner = Common.AppSolution.MainWindow;
        }
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }
        private void ToolWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.OnLoaded();
        }

        private void ToolWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            this.OnUnLoaded();
        }
    }
}
