using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Views
{
    /// <summary>
    /// The context menu of a browsing view's items: each time it opens it shows the menu items exported
    /// for the view mode of the view model it is shown for (its data context).
    /// </summary>
    public class ViewModeContextMenu : ContextMenu
    {
        protected override void OnOpened(RoutedEventArgs e)
        {
            var viewModel = DataContext as MainViewModelBase;
            ItemsSource = viewModel == null || string.IsNullOrEmpty(viewModel.ViewMode) ? Enumerable.Empty<Control>() : ContextMenuHelper.GetMenuItems(viewModel.ViewMode);
            base.OnOpened(e);
        }
    }
}
