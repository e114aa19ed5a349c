using System.Windows.Controls;
using System.Windows.Data;

namespace MiniHub.Views
{
    /// <summary>
    /// The plainest content of the item views that hold no markup: a list of the view model's
    /// items (its CurrentCollectionView), whose selection goes to the view model.
    /// </summary>
    internal static class ItemsListHelper
    {
        public static ListBox CreateItemsList()
        {
            var list = new ListBox { SelectionMode = SelectionMode.Extended };
            list.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("CurrentCollectionView"));
            list.SelectionChanged += (sender, e) =>
            {
                var viewModel = list.DataContext as Elnolin.Sdk.ViewModels.IBrowsingViewModel;
                if (viewModel != null)
                {
                    var selected = new System.Collections.Generic.List<Ellemex.MediaLibrary.IUIMediaItem>();
                    foreach (var item in list.SelectedItems)
                    {
                        var mediaItem = item as Ellemex.MediaLibrary.IUIMediaItem;
                        if (mediaItem != null)
                        {
                            selected.Add(mediaItem);
                        }
                    }

                    viewModel.SetSelectedItems(selected);
                }
            };
            return list;
        }
    }
}
