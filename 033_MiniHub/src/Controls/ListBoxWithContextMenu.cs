using System.Windows.Controls;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace MiniHub.Controls
{
    /// <summary>
    /// The browsing list with the context menu of its view: on a right click the menu is built from
    /// the menu items exported for the view mode of the list's view model.
    /// </summary>
    public class ListBoxWithContextMenu : Elnolin.Sdk.List.ListBox
    {
        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            var viewModel = DataContext as MainViewModelBase;
            if (viewModel == null || string.IsNullOrEmpty(viewModel.ViewMode))
            {
                base.OnContextMenuOpening(e);
                return;
            }

            var menu = new ContextMenu();
            foreach (var item in ContextMenuHelper.GetMenuItems(viewModel.ViewMode))
            {
                menu.Items.Add(item);
            }

            if (menu.Items.Count == 0)
            {
                // Nothing to offer in this view: no empty menu is shown.
                e.Handled = true;
                return;
            }

            ContextMenu = menu;
            base.OnContextMenuOpening(e);
        }
    }
}
