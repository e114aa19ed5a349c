namespace Ellemex.Recode.Dialogs
{
    using System.Windows;

    using Ellemex.Framework.UXLibrary.Controls;

    /// <summary>
    /// Asks whether a video whose audio format is unknown or unsupported is imported anyway.
    /// CanImport is false unless the user chose to import (closing the window skips it).
    /// </summary>
    public partial class AskImportVideoFileDialog : ToolWindow
    {
        public AskImportVideoFileDialog(string sourcePath)
        {
            this.InitializeComponent();
            this.txtPath.Text = sourcePath;
        }

        public bool CanImport { get; private set; }

        private void OnImport(object sender, RoutedEventArgs e)
        {
            this.CanImport = true;
            this.Close();
        }

        private void OnSkip(object sender, RoutedEventArgs e)
        {
            this.CanImport = false;
            this.Close();
        }
    }
}
