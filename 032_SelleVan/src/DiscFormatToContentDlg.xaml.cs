/*
 * Tool window owned by the application's main window; on OK it sets
 * MainWindow.ShouldShowDiscFormatDlg, switches to the content page, then closes with a true
 * result.
 */
using System.Windows;
using System.Windows.Controls;
using Ellemex.Framework.UXLibrary.Controls;
using SelleVan.Common;
using SelleVan;

namespace SelleVan
{
    /// <summary>
    /// Interaction logic for DiscFormatToContentDlg.xaml
    /// </summary>
    public partial class DiscFormatToContentDlg : ToolWindow
    {
        public DiscFormatToContentDlg()
        {
            InitializeComponent();
            Owner = AppSolution.MainWindow;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.ShouldShowDiscFormatDlg = true;
            MainWindow.SwitchPage(PageId.ContentPage);
            // A caller that opened the window with ShowDialog reads this value as the result.
            DialogResult = true;
            Close();
        }
    }
}
