/*
 * List view for media items and directories, driven by a BackItUpBrowsingViewModel taken from
 * DataContext. On load it hands the view model's selection collection to the list. After that,
 * each selection change is pushed back as an array of media items. A left double-click on an item,
 * or Return on the selection, opens a directory unless Control or Shift is held. Otherwise the
 * view model handles the file.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.List;
using Elnolin.Sdk.ViewModels;
using Ellemex.Library.Extensions;
using Elnolin.ViewModels;
using Elnolin.Sdk;

namespace Elnolin.Views
{
    /// <summary>
    /// The cloud media list view.
    /// </summary>
    public partial class BackItUpMediaItemListView : UserControl
    {
        public BackItUpMediaItemListView()
        {
            InitializeComponent();
            this.Loaded += this.Self_Loaded;
        }

        void Self_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.ViewModel != null)
            {
                // The list is given the view model's own selection collection, so the selection
                // starts from the view model's state.
                this.contentView.SetSelectedItemCollection(this.ViewModel.SelectedItems);
            }
        }

        BackItUpBrowsingViewModel ViewModel
        {
            get { return this.DataContext as BackItUpBrowsingViewModel; }
        }

        void contentView_SelectionChanged(object sender, EventArgs e)
        {
            // Changes raised before Loaded are ignored, which keeps the initial setup above from
            // echoing back into the view model.
            if (this.IsLoaded && this.ViewModel != null)
            {
                var selectedItems = contentView.SelectedItems;
                // Only items implementing IUIMediaItem are passed on. If none are selected, an
                // empty array is sent.
                this.ViewModel.SetSelectedItems(selectedItems.OfType<IUIMediaItem>().ToArray());
            }
        }

        void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
                return;

            FrameworkElement source = e.OriginalSource as FrameworkElement;
            if (source == null)
                return;

            // Double-clicks on empty space or scrollbars find no item container and are ignored.
            Elnolin.Sdk.List.ListBoxItem container = source.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>();
            if (container == null)
                return;

            this.DefaultAction(container.DataContext);
            e.Handled = true;
        }

        void contentView_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return)
                return;

            // If any directory is selected, the first one decides the action, and selected files
            // are ignored.
            CloudDirectoryViewModel directory =
                contentView.SelectedItems.OfType<CloudDirectoryViewModel>().FirstOrDefault();
            if (directory != null)
            {
                // do not go directory when Control/Shift keys is pressed
                if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    this.ViewModel.GoToDirectory(directory.Id);
                }
            }

            else
            {
                // Runs when no directory is selected, including when nothing is selected.
                ViewModel.HandleSelectedFiles();
            }
        }

        /// <summary>
        /// Null items do nothing. A directory opens only without modifiers, and any other item goes
        /// to the view model's double-click file handling regardless of modifiers.
        /// </summary>
        void DefaultAction(object item)
        {
            if (item != null)
            {
                CloudDirectoryViewModel directory =
                    item as CloudDirectoryViewModel;
                if (directory != null)
                {
                    // do not go directory when Control/Shift keys is pressed
                    if (!Keyboard.Modifiers.HasFlag(ModifierKeys.Control) &&
                        !Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        this.ViewModel.GoToDirectory(directory.Id);
                    }
                }
                else
                {
                   
                        this.ViewModel.HandleDoubleClickFile(item);
                }
            }
        }

    }
}
