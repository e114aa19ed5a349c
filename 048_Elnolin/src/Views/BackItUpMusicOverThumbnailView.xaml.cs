/*
 * Code-behind for an overview of music groups whose list items are CollectionViewGroups and whose
 * DataContext is expected to be a BackItUpMusicBrowsingViewModel; unlike the other views, it
 * derives from UserControl. Selection changes are pushed to the view model's SelectedGroups. A
 * double-click on an item or the Return key asks the view model to open the detail view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Linq;
using Ellemex.Library.Extensions;
using Elnolin.Sdk.List;
using Elnolin.ViewModels;
using System;
using Ellemex.Library.Diagnostics;

namespace Elnolin.Views
{
    public partial class BackItUpMusicOverThumbnailView : UserControl
    {
        static BackItUpMusicOverThumbnailView() {
            Trace.SetMark(typeof(MediaItemMusicOverThumbnailView).FullName + " (.cctor)");
            Helper.DesignerSupport.Initialize();
        }

        public BackItUpMusicOverThumbnailView() {
            Trace.SetMark(GetType().FullName + " (.ctor)");
            GotFocus += new RoutedEventHandler(self_GotFocus);
            InitializeComponent();
        }

        // Ensure Keyboard Focus is on the selected item not the ListBox itself1 (for auto scroll go to selected Item) - see #96703
        void self_GotFocus(object sender, RoutedEventArgs e) {
            // GotFocus bubbles up from children, so this first checks that the list box itself
            // holds keyboard focus; when no container is found for the selected item, focus stays
            // on the list.
            if (contentView == Keyboard.FocusedElement && contentView.Items.Count > 0) {
                var selectedItem = contentView.SelectedItem;
                var selectedListItem = contentView.ContainerFromItem(selectedItem);
                if(selectedListItem != null) {
                    Keyboard.Focus(selectedListItem);
                }
            }
        }

        void contentView_SelectionChanged(object sender, EventArgs e) {
            var vm = DataContext as BackItUpMusicBrowsingViewModel;
            if (vm != null) {
                // Cast is deferred, so SelectedGroups receives a live sequence that re-reads
                // SelectedItems on each enumeration and throws at that point if an item is not a
                // CollectionViewGroup.
                vm.SelectedGroups = contentView.SelectedItems.Cast<CollectionViewGroup>();
            }
        }

        private void ContentView_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            var originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null)
                return;

            // A double-click inside a CheckBox, or outside any list item, does not open the detail
            // view.
            if (originalSource.TryFindAncestor<CheckBox>() != null)
                return;

            var item = originalSource.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
            if (item == null)
                return;

            GoToDetailView();
        }

        private void ContentView_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Return)
                GoToDetailView();
        }

        private void GoToDetailView() {
            var vm = DataContext as BackItUpMusicBrowsingViewModel;
            // No-op when DataContext is not a BackItUpMusicBrowsingViewModel.
            if (vm != null)
                vm.GoToDetailView();
        }
    }
}
