using System.Windows;
using Ellemex.Framework.UXLibrary.Controls;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Asks how the editing project is saved: save as, archive (packaged with its files) or
    /// template.
    /// </summary>
    public partial class SelectSaveTypeDlg : ToolWindow
    {
        public SelectSaveTypeDlg()
        {
            InitializeComponent();
            SaveAsOptionTypeResult = SaveAsOptionType.None;
            Owner = AppSolution.MainWindow;
        }

        public SaveAsOptionType SaveAsOptionTypeResult { get; private set; }

        public void ShowTemplateButton(bool show)
        {
            TemplateButton.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SaveAsButton_Click(object sender, RoutedEventArgs e)
        {
            Choose(SaveAsOptionType.SaveAs);
        }

        private void ArchiveButton_Click(object sender, RoutedEventArgs e)
        {
            Choose(SaveAsOptionType.Archive);
        }

        private void TemplateButton_Click(object sender, RoutedEventArgs e)
        {
            Choose(SaveAsOptionType.Template);
        }

        private void Choose(SaveAsOptionType type)
        {
            SaveAsOptionTypeResult = type;
            Close();
        }
    }
}
