/*
 * Code-behind for a tool window where a device folder is picked from a tree. OK closes it with
 * DialogResult true, and Cancel closes it without setting a result.
 */
using System.Windows;
using System.Windows.Input;
using Elnolin.ViewModels;

namespace Elnolin.Controls
{
    public partial class DeviceTreePicker : Ellemex.Framework.UXLibrary.Controls.ToolWindow
	{
        public DeviceTreePicker()
        {
            InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Double-clicking toggles the selected folder's expansion only when the pointer is over
        /// that folder's own container, so a double-click elsewhere in the tree leaves it alone.
        /// </summary>
        private void FolderTree_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var viewModel = FolderTree.SelectedItem as DeviceFolderItemViewModel;

            if (viewModel != null)
            {
                var element = FolderTree.ItemContainerGenerator.ContainerFromItem(viewModel) as UIElement;

                if (element != null && element.IsMouseOver)
                {
                    viewModel.IsExpanded = !viewModel.IsExpanded;
                }
            }
        }
    }
}
