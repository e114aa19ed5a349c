namespace Ellemex.Recode.Dialogs
{
    using System.Windows;

    using Ellemex.Framework.UXLibrary.Controls;

    /// <summary>
    /// Tells the user that burning is licensed but no recorder can be reached (the program lacks
    /// the rights to the burner); it only closes.
    /// </summary>
    public partial class BurnRightsAccessDlg : ToolWindow
    {
        public BurnRightsAccessDlg()
        {
            this.InitializeComponent();
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
