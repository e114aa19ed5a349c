/*
 * Code-behind for a TV-show episode list. It syncs the list's selection with the episode selection
 * of a TVShowBrowsingViewModelBase context, picks context menus for smart albums and albums, and
 * runs the view model's default action on a double-click of an item or on Return. Loaded hooks the
 * list and view-model events and Unloaded removes them, finding the view models again through
 * DataContext instead of remembering them. There is no DataContextChanged handling, so
 * subscriptions follow whatever DataContext is at load time and at unload time. A
 * selectionChanging flag keeps list-driven updates from being copied back into the list.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ellemex.Library;
using Ellemex.Library.Diagnostics;
using Ellemex.Library.Extensions;

using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.List;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;


namespace Elnolin.Views
{
    public partial class MediaItemTVShowDetailView
    {
        /// <summary>
        /// Runs once per type before the first instance: it records a trace mark, then calls
        /// DesignerSupport.Initialize.
        /// </summary>
        static MediaItemTVShowDetailView()
        {
            Trace.SetMark(typeof(MediaItemMusicDetailThumbnailView).FullName + " (.cctor)");

            DesignerSupport.Initialize();
        }


        /// <summary>
        /// The load and unload handlers are attached before InitializeComponent; they fire only
        /// later, when the view enters or leaves the visual tree.
        /// </summary>
        public MediaItemTVShowDetailView()
        {
            Trace.SetMark(this.GetType().FullName + " (.ctor)");
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
            InitializeComponent();
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            contentView.SelectionChanged += contentView_SelectionChanged;
            contentView.MouseDoubleClick += contentView_MouseDoubleClick;
            contentView.KeyDown += contentView_KeyDown;

            TVShowBrowsingViewModelBase tvShowBrowsing = DataContext as TVShowBrowsingViewModelBase;
            if (tvShowBrowsing != null)
            {
                // The list starts from SelectedEpisodes. Later changes on the provider side are
                // applied from ISelectionProvider.SelectedItems in
                // SelectionProvider_SelectionChanged.
                contentView.SetSelectedItemCollection(tvShowBrowsing.SelectedEpisodes);
            }

            if (DataContext is ISelectionProvider selectionProvider)
            {
                selectionProvider.SelectionChanged += SelectionProvider_SelectionChanged;
            }

            if (DataContext is TVShowSmartAlbumBrowsingViewModel tvShowSmartAlbum)
            {
                if (tvShowSmartAlbum.TVShowSmartAlbumViewModel != null)
                {
                    // The smart-album kind is compared with MovieSmartAlbumType.Marked. Marked
                    // gets the marked-items menu, any other kind gets the smart-album menu, and a
                    // null inner view model leaves the menu as it was.
                    if (tvShowSmartAlbum.TVShowSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.Marked)
                    {
                        contentView.ContextMenu = new ImageVideoMarkedContextMenu();
                    }
                    else
                    {
                        contentView.ContextMenu = new SmartAlbumBrowsingContextMenu();
                    }
                }
                tvShowSmartAlbum.PropertyChanged += Value_PropertyChanged;
            }
            else if (DataContext is TVShowAlbumBrowsingViewModel)
            {
                contentView.ContextMenu = new AlbumBrowsingContextMenu();
            }
        }



        /// <summary>
        /// Each unsubscribe works only if DataContext is still the object seen in self_Loaded,
        /// since the same casts are used to find it again.
        /// </summary>
        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            contentView.SelectionChanged -= contentView_SelectionChanged;
            contentView.MouseDoubleClick -= contentView_MouseDoubleClick;
            contentView.KeyDown -= contentView_KeyDown;
            if (DataContext is ISelectionProvider selectionProvider)
            {
                selectionProvider.SelectionChanged -= SelectionProvider_SelectionChanged;
            }

            if (DataContext is TVShowSmartAlbumBrowsingViewModel tvshowSmartAlbum)
            {
                tvshowSmartAlbum.PropertyChanged -= Value_PropertyChanged;
            }

        }

        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to a change of TVShowSmartAlbumViewModel and reapplies the same menu
            // choice as self_Loaded.
            if (e.PropertyName == "TVShowSmartAlbumViewModel")
            {
                if (DataContext is TVShowSmartAlbumBrowsingViewModel tvshowSmartAlbum && tvshowSmartAlbum.TVShowSmartAlbumViewModel != null)
                {
                    if (tvshowSmartAlbum.TVShowSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.Marked)
                    {
                        contentView.ContextMenu = new ImageVideoMarkedContextMenu();
                    }
                    else
                    {
                        contentView.ContextMenu = new SmartAlbumBrowsingContextMenu();
                    }
                }
            }
        }

        private bool selectionChanging;

        private void contentView_SelectionChanged(object sender, System.EventArgs e)
        {
            // Marks the push from list to view model, so SelectionProvider_SelectionChanged
            // ignores any echo the view model raises during it.
            selectionChanging = true;
            SelectItems();
            selectionChanging = false;
        }

        private void SelectionProvider_SelectionChanged(object sender, System.EventArgs e)
        {
            if (!selectionChanging)
            {
                if (DataContext is ISelectionProvider selectionProvider)
                {
                    contentView.SetSelectedItemCollection(selectionProvider.SelectedItems);
                }
            }
        }

        private void SelectItems()
        {

            if (DataContext is TVShowBrowsingViewModelBase tvShowBrowsing)
            {
                // OfType drops selected items that are not episodes. For example, with one episode
                // and one other item selected, the view model receives a one-item list.
                tvShowBrowsing.SetSelectedEpisodes(contentView.SelectedItems.OfType<EpisodeItemViewModel>().ToList());
            }
        }

        void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            // Clicks inside a CheckBox or outside any list item are ignored; only a double-click
            // on an item runs the default action.
            if (source.TryFindAncestor<CheckBox>() != null)
            {
                return; // ignore.
            }

            if (source.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>() == null)
            {
                return;
            }

            DefaultAction();
        }

        void contentView_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key other than Return is left alone.
            if (e.Key != Key.Return)
            {
                return;
            }

            DefaultAction();
        }

        private void DefaultAction()
        {
            if (DataContext is TVShowBrowsingViewModelBase tvShowBrowsing)
            {
                tvShowBrowsing.DefaultAction();
            }
        }
    }
}
