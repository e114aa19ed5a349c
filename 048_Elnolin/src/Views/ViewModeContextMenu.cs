using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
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
                var containers = CompositionHelper.Default.Container
                    .GetExports<CompositionItemsContainer, IMultipleExportViewModeMetadata>(ExportMenuContainerAttribute.ContractName)
                    .Where(lazy => lazy.Metadata.ViewMode != null && lazy.Metadata.ViewMode.Contains(viewModel.ViewMode));
                foreach (var container in containers)
                {
                    items.AddRange(container.Value.Items);
                }

                items.AddRange(ContextMenuHelper.GetMenuItems(viewModel.ViewMode));
            }

            ItemsSource = items;
            base.OnOpened(e);
        }
    }
}
