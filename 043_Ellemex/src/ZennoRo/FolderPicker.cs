/*
 * Shows a folder tree in a tool window. The constructor initialises the tree and sets the active
 * window as owner, and OK closes the window with a true result.
 */
using Ellemex.Duplicate.Helper;
using Ellemex.Framework.UXLibrary.Controls;
using System.Windows;

namespace ZennoRo
{
    /// <summary>
    /// FolderPicker.xaml 的交互逻辑
    /// </summary>
    public partial class FolderPicker : ToolWindow
    {
        public FolderPicker()
        {
            InitializeComponent();
            folderPicker.InitTree();

            Owner = Application.Current.FindActiveWindow();
        }

        private void OnOkBtn(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
