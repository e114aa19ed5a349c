/*
 * Code-behind for a list of place groups that keeps the view model in step with the list and opens
 * a detail view. Handlers on groupContentView are attached when the control loads and detached
 * when it unloads. Each selection change hands the view model the full current selection. A
 * double-click on a list item with neither Ctrl nor Shift held, or the Enter key, opens the detail
 * view for the first selected item.
 */
using MiniHub.ViewModels;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.List;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace MiniHub.Views
{
    public partial class PlacesStackView
    {
        public PlacesStackView()
        {
            InitializeComponent();
            // Subscribing in Loaded and unsubscribing in Unloaded keeps the list handlers from
            // piling up if the view is unloaded and loaded again.
            Loaded += PlacesStackView_Loaded;
            Unloaded += PlacesStackView_Unloaded;
        }

        private void PlacesStackView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.groupContentView.SelectionChanged -= this.groupContentView_SelectionChanged;
            this.groupContentView.MouseDoubleClick -= this.groupContentView_MouseDoubleClick;
            this.groupContentView.KeyDown -= this.groupContentView_KeyDown;
        }

        private void PlacesStackView_Loaded(object sender, RoutedEventArgs e)
        {
            this.groupContentView.SelectionChanged += this.groupContentView_SelectionChanged;
            this.groupContentView.MouseDoubleClick += this.groupContentView_MouseDoubleClick;
            this.groupContentView.KeyDown += this.groupContentView_KeyDown;
        }

        #region Place List View

        /// <summary>
        /// Null when DataContext is unset or is not a PlacesBrowsingViewModel.
        /// </summary>
        private PlacesBrowsingViewModel ViewModel => DataContext as PlacesBrowsingViewModel;

        private void groupContentView_SelectionChanged(object sender, EventArgs e)
        {
            // Update the list of selected items
            if (ViewModel != null)
            {
                // ToList copies the selection into a new list, so later changes to SelectedItems
                // don't alter what the view model received.
                ViewModel.SetSelectedGroups(this.groupContentView.SelectedItems.OfType<object>().ToList());
            }
        }

        private void groupContentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Clicks on empty space, where no ListBoxItem ancestor is found, are left to normal
            // handling.
            if (!(e.OriginalSource is FrameworkElement originalSource) ||
                originalSource.TryFindAncestor<ListBoxItem>() == null)
            {
                return;
            }

            // We want the list box to process the double-click if modifier key is down
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) || Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
            {
                return;
            }

            // Spend the Double Click #16216
            e.Handled = true;

            // FirstOrDefault passes null when nothing is selected. With several items selected,
            // only the first is opened.
            this.ViewModel.GoToDetailView(groupContentView.SelectedItems.OfType<object>().FirstOrDefault());
        }

        private void groupContentView_KeyDown(object sender, KeyEventArgs e)
        {
            // Spend the Double Click #16216
            // There is a BUG triggers two 'double click' events.
            if (e.Key == Key.Return)
            {
                // Enter opens the detail view the same way a double-click does, but the key event
                // is not marked handled.
                this.ViewModel.GoToDetailView(groupContentView.SelectedItems.OfType<object>().FirstOrDefault());
            }
        }

        #endregion Place List View
    }
}
