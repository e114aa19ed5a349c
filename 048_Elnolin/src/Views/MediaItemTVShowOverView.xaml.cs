/*
 * Code-behind for a TV-show overview list whose items are shows or seasons, depending on the
 * context's MediaItemViewMode string. The same string chooses which selection collection seeds the
 * list on load and which setter receives the list's selection, so both sides must agree on the two
 * mode values. Loaded hooks the list and view-model events, Unloaded removes them by reading
 * DataContext again, and a selectionChanging flag stops list-driven updates from being echoed
 * back. Smart-album and album contexts get their own context menus, and a double-click on an item
 * or Return runs the view model's default action.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ellemex.Library;
using Ellemex.Library.Diagnostics;
using Ellemex.Shell;
using Ellemex.Library.Extensions;
namespace Elnolin.Views
{
    using Elnolin.Helper;
    using Elnolin.Sdk;

    using Elnolin.Sdk.List;
    using Elnolin.ViewModels;
    using Elnolin.Sdk.ViewModels;

    using System.ComponentModel;
    using Ellemex.Library.Diagnostics;

    public partial class MediaItemTVShowOverView
    {
        /// <summary>
        /// Runs once per type before the first instance: a trace mark, then
        /// DesignerSupport.Initialize.
        /// </summary>
        static MediaItemTVShowOverView()
        {
            Trace.SetMark(typeof(MediaItemMusicOverThumbnailView).FullName + " (.cctor)");

            DesignerSupport.Initialize();
        }

        public MediaItemTVShowOverView()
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
                // Only the two exact mode strings are handled. In any other mode the list is not
                // seeded here, though later changes on the provider side still reach it through
                // SelectionProvider_SelectionChanged.
                if (tvShowBrowsing.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
                {
                    contentView.SetSelectedItemCollection(tvShowBrowsing.SelectedTVShows);
                }
                else if (tvShowBrowsing.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
                {
                    contentView.SetSelectedItemCollection(tvShowBrowsing.SelectedSeasons);
                }
            }

            if (DataContext is ISelectionProvider selectionProvider)
            {
                selectionProvider.SelectionChanged += SelectionProvider_SelectionChanged;
            }

            // Marked smart albums get the marked-items menu and other smart albums get the
            // smart-album menu. With a null inner view model the menu stays unchanged until
            // Value_PropertyChanged sets it.
            if (DataContext is TVShowSmartAlbumBrowsingViewModel tvShowSmartAlbum)
            {
                if (tvShowSmartAlbum.TVShowSmartAlbumViewModel != null)
                {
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
        /// Removal works only if DataContext is unchanged since self_Loaded, because the view
        /// models are found again by casting it.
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

            if (DataContext is TVShowSmartAlbumBrowsingViewModel tvShowSmartAlbum)
            {
                tvShowSmartAlbum.PropertyChanged -= Value_PropertyChanged;
            }

        }

        private bool selectionChanging;

        private void contentView_SelectionChanged(object sender, System.EventArgs e)
        {
            // The flag is held only for the synchronous SelectItems call, so a selection event the
            // view model raises during that call is skipped.
            selectionChanging = true;
            SelectItems();
            selectionChanging = false;
        }

        /// <summary>
        /// Repeats the menu choice of self_Loaded whenever TVShowSmartAlbumViewModel is reassigned.
        /// </summary>
        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TVShowSmartAlbumViewModel")
            {
                if (DataContext is TVShowSmartAlbumBrowsingViewModel tvShowSmartAlbum && tvShowSmartAlbum.TVShowSmartAlbumViewModel != null)
                {
                    if (tvShowSmartAlbum.TVShowSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.Marked)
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

        private void SelectionProvider_SelectionChanged(object sender, System.EventArgs e)
        {
            if (!selectionChanging)
            {
                // The list is refreshed here from ISelectionProvider.SelectedItems, not from
                // SelectedTVShows or SelectedSeasons as on load.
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
                // In show view only TVShowItemViewModel items are passed on, and in season view
                // only SeasonItemViewModel items; OfType drops the rest. Any other mode sends
                // nothing, so the view model's selection is not updated at all.
                if (tvShowBrowsing.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.TVShowView")
                {
                    tvShowBrowsing.SetSelectedTVShows(contentView.SelectedItems.OfType<TVShowItemViewModel>().ToList());
                }
                else if (tvShowBrowsing.MediaItemViewMode == "MediaHub.MediaItemViewMode.Movie.SeasonView")
                {
                    tvShowBrowsing.SetSelectedSeasons(contentView.SelectedItems.OfType<SeasonItemViewModel>().ToList());
                }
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

            if (source.TryFindAncestor<ListBoxItem>() == null)
            {
                return;
            }

            DefaultAction();
        }

        void contentView_KeyDown(object sender, KeyEventArgs e)
        {
            // Return is the only key that triggers the default action.
            if (e.Key != Key.Return)
            {
                return;
            }

            DefaultAction();
        }

        private void DefaultAction()
        {
            // Shows and seasons both hand off to the same DefaultAction of the context view model.
            if (DataContext is TVShowBrowsingViewModelBase tvShowBrowsing)
            {
                tvShowBrowsing.DefaultAction();
            }
        }

     }
}
