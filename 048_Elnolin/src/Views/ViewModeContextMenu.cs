using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// The context menu of a browsing view's items: each time it opens it shows, for the view mode of the
    /// view model it is shown for (its data context), the items of the menu containers exported for that
    /// mode (ExportMenuContainer) and then the menu items exported for it.
    /// </summary>
    public class ViewModeContextMenu : ContextMenu
    {
        protected override void OnOpened(RoutedEventArgs e)
        {
            var viewModel = DataContext as MainViewModelBase;
            var items = new List<object>();
            if (viewModel != null && !string.IsNullOrEmpty(viewModel.ViewMode))
            {
                items.AddRange(ContextMenuHelper.GetContainerItems(viewModel.ViewMode));
                items.AddRange(ContextMenuHelper.GetMenuItems(viewModel.ViewMode));
            }

            ItemsSource = items;
            base.OnOpened(e);
        }
    }
}
