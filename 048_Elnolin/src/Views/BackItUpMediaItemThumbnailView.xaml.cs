/*
 * Keeps a thumbnail list's selection in step with a BackItUpBrowsingViewModel, and turns
 * double-clicks and Enter presses into folder navigation or file handling. On Loaded the view
 * model's SelectedItems collection is handed to the list. After that, each change to the list's
 * selection is copied back as an array of IUIMediaItem. A folder entry opens only when neither
 * Ctrl nor Shift is held, so modified clicks and key presses stay selection gestures.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.List;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using System.Linq;
using System.Collections;

namespace Elnolin.Views
{
    public partial class BackItUpMediaItemThumbnailView : UserControl
    {
        public BackItUpMediaItemThumbnailView()
        {
            InitializeComponent();
            Loaded += Self_Loaded;
        }
                
        /// <summary>
        /// Null when DataContext is missing or is some other type, which is why the handlers check
        /// it before use.
        /// </summary>
        private BackItUpBrowsingViewModel ViewModel
        {
            get { return DataContext as BackItUpBrowsingViewModel; }
        }

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                contentView.SetSelectedItemCollection(ViewModel.SelectedItems);
            }
        }

        private void contentView_SelectionChanged(object sender, System.EventArgs e)
        {
            // Changes raised before the control has loaded are not sent to the view model. Entries
            // that are not IUIMediaItem are dropped, so a selection of three entries with one
            // non-media entry passes a two-element array.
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

            // Only double-clicks that land inside a list item act; a double-click on empty space
            // between items returns here unhandled.
            var item = originalSource.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
            if (item == null)
            {
                return;
            }

            DefaultAction(item.DataContext);
            e.Handled = true;
        }

        private void contentView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // When several entries are selected, only the first folder counts. Any folder in
                // the selection takes precedence over handling the selected files, even when a
                // modifier blocks navigation.
                var directory = this.contentView.SelectedItems
                    .OfType<CloudDirectoryViewModel>()
                    .FirstOrDefault();
                if (directory != null)
                {
                    if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) &&
                        !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        ViewModel.GoToDirectory(directory.Id);
                    }

                    return;
                }
                ViewModel.HandleSelectedFiles();
            }
        }

        private void DefaultAction(object item)
        {
            if (item == null)
            {
                return;
            }

            var directory = item as CloudDirectoryViewModel;
            if (directory != null)
            {
                if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) &&
                    !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    ViewModel.GoToDirectory(directory.Id);
                }

                return;
            }

            // Every non-folder item goes to the view model for its file handling.
            ViewModel.HandleDoubleClickFile(item);
        }
    }
}
