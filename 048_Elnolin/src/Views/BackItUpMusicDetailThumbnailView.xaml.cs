/*
 * Code-behind for a grouped music detail view in which each group shows album art. Clicks on the
 * art select or deselect all of the group's items as one block, and a right-click on the art also
 * opens the list's context menu. A button inside a group opens the music shop for that group's
 * artist. The art and button handlers both work on the CollectionViewGroup bound as the clicked
 * element's DataContext. contentView_PreviewMouseRightButtonDown clears the album-cover flag in
 * the view model, and AlbumArt_PreviewMouseDown sets it for a right-click on a cover.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Library.Diagnostics;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Dialogs;
using Elnolin.Helper;
using Elnolin.Sdk.List;
using Elnolin.ViewModels;
using System.Linq;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for BackItUpMusicDetailThumbnailView
    /// </summary>
    public partial class BackItUpMusicDetailThumbnailView : BackItUpMusicViewBase
    {

        static BackItUpMusicDetailThumbnailView() {
            Trace.SetMark(typeof(MediaItemMusicDetailThumbnailView).FullName + " (.cctor)");
            Helper.DesignerSupport.Initialize();
        }

        public BackItUpMusicDetailThumbnailView() {
            InitializeComponent();
        }


        /// <summary>
        /// True when Ctrl, Shift or both are held, because any nonzero bit of the mask counts, so
        /// Shift alone also gives true.
        /// </summary>
        static bool IsCtrlShiftPressed
        {
            get
            {
                return (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0;
            }
        }

        protected override Sdk.List.ListBox ContentView
        {
            get
            {
                return contentView;
            }
        }

        #region Methods

        /// <summary>
        /// Left click: if all of the group's items are already selected, a held modifier removes
        /// them and no modifier reselects exactly the group. Otherwise no modifier replaces the
        /// selection with the group, and a modifier adds the group to the current selection; for
        /// example, with A and B selected, Ctrl-clicking a group of C and D selects A, B, C and D.
        /// </summary>
        private void AlbumArt_PreviewMouseDown(object sender, MouseButtonEventArgs e) {
            var imageControl = sender as Image;
            if (imageControl == null) {
                return;
            }                                

            if (e.ChangedButton == MouseButton.Left) {
                // Direct cast: the image's DataContext must be a non-null CollectionViewGroup, or
                // this throws before any selection changes.
                var group = (CollectionViewGroup)imageControl.DataContext;

                if (group.Items.All(item => contentView.IsItemSelected(item))) {
                    if (IsCtrlShiftPressed) {
                        contentView.RemoveSelectedItems(group.Items);
                    }
                    else {
                        contentView.SetSelectedItemCollection(group.Items);
                    }
                }
                else {
                    if (!IsCtrlShiftPressed) {
                        contentView.SetSelectedItemCollection(group.Items);
                    }
                    else {
                        contentView.SetSelectedItemCollection(contentView.SelectedItems.OfType<Object>().Concat(group.Items).ToList());
                    }
                }
                // Marking the event handled keeps later handlers on the route from acting on this
                // click.
                e.Handled = true;
                return;
            }
            else if (e.ChangedButton == MouseButton.Right && (contentView.ContextMenu != null)) {
                // The selection becomes exactly the clicked group's items before the menu opens.
                contentView.ClearSelection();
                var group = (CollectionViewGroup)imageControl.DataContext;
                if (group != null && !group.Items.IsNullOrEmpty()) {
                    contentView.AddSelectedItems(group.Items);
                }

                IMusicViewModel vm = DataContext as IMusicViewModel;
                if (vm != null) {
                    vm.SetAlbumCoverSelected(true, imageControl.DataContext as CollectionViewGroup);
                }

                // The menu gets this view's DataContext before it opens, so its bindings resolve
                // against the same view model.
                contentView.ContextMenu.DataContext = this.DataContext;
                contentView.ContextMenu.IsOpen = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Uses the first item of the clicked element's group. AlbumArtist is used unless it is
        /// null or empty, in which case Artist is used instead. Nothing happens when the sender has
        /// no group or when its first item is not an IUIMediaItem.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e) {
            FrameworkElement fe = sender as FrameworkElement;
            if (fe != null) {
                IUIMediaItem item = null;
                CollectionViewGroup group = fe.DataContext as CollectionViewGroup;
                if (group != null) {
                    item = group.Items.FirstOrDefault() as IUIMediaItem;
                }

                if (item != null) {
                    string artistName = item.AlbumArtist;
                    if (artistName.IsNullOrEmpty()) {
                        artistName = item.Artist;
                    }

                    GracenoteMetadataProvider.GoToMusicShop(artistName);
                }
            }
        }

        private void contentView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e) {
            // Any right-button press in the list clears the album-cover flag; a right-click on a
            // cover sets it again in AlbumArt_PreviewMouseDown.
            var vm = DataContext as IMusicViewModel;
            if (vm != null) {
                vm.SetAlbumCoverSelected(false, null);
            }
        }

        #endregion Methods
    }
}
