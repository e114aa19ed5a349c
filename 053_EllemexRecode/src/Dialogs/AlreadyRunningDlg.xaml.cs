/*
 * Code-behind for a tool-window dialog whose constructor only loads the layout defined in its
 * XAML.
 */
namespace Ellemex.Recode.Dialogs
{
    using System.Windows;

    using Ellemex.Framework.UXLibrary.Controls;

    /// <summary>
    /// Interaction logic for AlreadyRunningDlg.xaml
    /// </summary>
    public partial class AlreadyRunningDlg : ToolWindow
    {
        public AlreadyRunningDlg()
        {
            this.InitializeComponent();
        }
    }
}
