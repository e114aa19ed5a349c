/*
 * Links a thumbnail list to a BackItUpRecentlyAddedMusicPlaybackViewModel. On Loaded the view
 * model's SelectedItems collection is handed to the list, and later selection changes are copied
 * back as IUIMediaItem arrays. A left double-click on an item, or Enter, runs the view model's
 * single DefaultAction, whatever item is involved.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.List;
using Elnolin.ViewModels;
using System.Collections;
using System.Linq;

namespace Elnolin.Views
{
    public partial class BackItUpMusicPlaybackThumbnailView : UserControl
    {
        public BackItUpMusicPlaybackThumbnailView()
        {
            InitializeComponent();
            Loaded += Self_Loaded;
        }

        /// <summary>
        /// Null when DataContext is missing or is another type.
        /// </summary>
        private BackItUpRecentlyAddedMusicPlaybackViewModel ViewModel
        {
            get { return DataContext as BackItUpRecentlyAddedMusicPlaybackViewModel; }
        }
        
        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                this.contentView.SetSelectedItemCollection(ViewModel.SelectedItems);
            }
        }

        private void contentView_SelectionChanged(object sender, System.EventArgs e)
        {
            // Selection changes raised before the control has loaded are ignored.
            if (IsLoaded == true && ViewModel != null)
            {
                IList selectedItems = this.contentView.SelectedItems;
                ViewModel.SetSelectedItems(selectedItems.OfType<IUIMediaItem>().ToArray());
            }
        }

        private void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }

            var originalSource = e.OriginalSource as FrameworkElement;
            if (originalSource == null)
            {
                return;
            }

            // A double-click outside any list item does nothing and the event stays unhandled.
            var item = originalSource.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
            if (item == null)
            {
                return;
            }

            DefaultAction();
            e.Handled = true;
        }

        private void contentView_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter does not check which entry has focus, and the key event is not marked handled.
            if (e.Key == Key.Return)
            {
                DefaultAction();
            }
        }

        private void DefaultAction()
        {
            // Calls made while there is no matching view model do nothing.
            if (ViewModel != null)
            {
                ViewModel.DefaultAction();
            }
        }
    }
}
