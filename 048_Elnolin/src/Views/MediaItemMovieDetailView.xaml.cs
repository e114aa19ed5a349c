/*
 * Code-behind for a movie list view. It keeps the list's selection and the DataContext's selection
 * in step in both directions. It picks a context menu from the kind of view model in DataContext,
 * and it turns a double-click on an item or the Return key into the view model's default action.
 * Loaded wires the handlers and Unloaded removes them, and a DataContext change while loaded
 * replays Unloaded then Loaded so the subscriptions move to the new context. A flag set during
 * list-driven updates stops the view model's echo from being written back into the list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Ellemex.Library;
using Ellemex.Library.Diagnostics;
using Ellemex.MediaLibrary;
using Ellemex.Library.Extensions;

using Elnolin.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.List;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.Views
{
    public partial class MediaItemMovieDetailView
    {
        /// <summary>
        /// Runs once per type before the first instance is created: it records a trace mark, then
        /// calls DesignerSupport.Initialize.
        /// </summary>
        static MediaItemMovieDetailView()
        {
            Trace.SetMark(typeof(MediaItemMusicDetailThumbnailView).FullName + " (.cctor)");

            DesignerSupport.Initialize();
        }


        /// <summary>
        /// The list's own events are attached only in self_Loaded, so an instance that is never
        /// loaded listens only to its own Loaded, Unloaded and DataContextChanged events.
        /// </summary>
        public MediaItemMovieDetailView()
        {
            InitializeComponent();

            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
            DataContextChanged += self_DataContextChanged;
        }

        /// <summary>
        /// Holds the exact provider subscribed in self_Loaded. By the time DataContextChanged
        /// fires, DataContext already points at the new object, so it could not be used to
        /// unsubscribe the old one.
        /// </summary>
        private ISelectionProvider subscribedSelectionProvider;
        /// <summary>
        /// Same idea as subscribedSelectionProvider, for the PropertyChanged subscription on a
        /// smart-album context; it is null when no subscription is held.
        /// </summary>
        private MovieSmartAlbumBrowsingViewModel subscribedSmartAlbum;

        /// <summary>
        /// When the view is not loaded nothing is done, since self_Loaded reads the new DataContext
        /// when it eventually runs.
        /// </summary>
        private void self_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsLoaded)
            {
                // Both handlers ignore their arguments, so null is passed. Unloaded must run first
                // or the list handlers would be attached twice.
                self_Unloaded(this, null);
                self_Loaded(this, null);
            }
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            contentView.SelectionChanged += contentView_SelectionChanged;
            contentView.MouseDoubleClick += contentView_MouseDoubleClick;
            contentView.KeyDown += contentView_KeyDown;

            // The list is seeded from the provider's current selection; later changes on the
            // provider side arrive through SelectionProvider_SelectionChanged.
            if (DataContext is ISelectionProvider selectionProvider)
            {
                contentView.SetSelectedItemCollection(selectionProvider.SelectedItems);
                selectionProvider.SelectionChanged += SelectionProvider_SelectionChanged;
                subscribedSelectionProvider = selectionProvider;
            }

            if (DataContext is MovieSmartAlbumBrowsingViewModel movieSmartAlbum)
            {
                // If the inner smart-album view model is not set yet, the menu is left as it is.
                // The PropertyChanged hook below still goes in, so Value_PropertyChanged can set
                // the menu once that property is assigned.
                if (movieSmartAlbum.MovieSmartAlbumViewModel != null)
                {
                    if (movieSmartAlbum.MovieSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.Marked)
                    {
                        contentView.ContextMenu = new ImageVideoMarkedContextMenu();
                    }
                    else
                    {
                        contentView.ContextMenu = new SmartAlbumBrowsingContextMenu();
                    }
                }
                movieSmartAlbum.PropertyChanged += Value_PropertyChanged;
                subscribedSmartAlbum = movieSmartAlbum;
            }
            else if (DataContext is MovieAlbumBrowsingViewModel)
            {
                // Plain albums get the album menu and also act as a drag source in all directions.
                // Smart albums and any other context get neither drag setting here.
                contentView.ContextMenu = new AlbumBrowsingContextMenu();
                DragDropHelper.SetIsDropSource(contentView, true);
                DragDropHelper.SetOrientation(contentView, DragDropOrientations.All);
            }
        }

        /// <summary>
        /// Only the MovieSmartAlbumViewModel property matters here. The handler reads DataContext
        /// rather than sender and repeats the Marked-or-other menu choice from self_Loaded; a null
        /// inner view model leaves the current menu in place.
        /// </summary>
        private void Value_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MovieSmartAlbumViewModel")
            {
                if (DataContext is MovieSmartAlbumBrowsingViewModel movieSmartAlbum && movieSmartAlbum.MovieSmartAlbumViewModel != null)
                {
                    if (movieSmartAlbum.MovieSmartAlbumViewModel.SmartAlbumType == MovieSmartAlbumType.Marked)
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

        /// <summary>
        /// Mirrors self_Loaded. Each subscription is removed from the view model it was added to.
        /// </summary>
        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            contentView.SelectionChanged -= contentView_SelectionChanged;
            contentView.MouseDoubleClick -= contentView_MouseDoubleClick;
            contentView.KeyDown -= contentView_KeyDown;
            // Unsubscribes from the recorded objects, not from the current DataContext, and clears
            // the fields so a second call does nothing.
            if (subscribedSelectionProvider != null)
            {
                subscribedSelectionProvider.SelectionChanged -= SelectionProvider_SelectionChanged;
                subscribedSelectionProvider = null;
            }

            if (subscribedSmartAlbum != null)
            {
                subscribedSmartAlbum.PropertyChanged -= Value_PropertyChanged;
                subscribedSmartAlbum = null;

            }
        }

        /// <summary>
        /// True only while contentView_SelectionChanged is pushing the list's selection into the
        /// view model.
        /// </summary>
        private bool selectionChanging;

        private void contentView_SelectionChanged(object sender, System.EventArgs e)
        {
            // Set around SelectItems so that a SelectionChanged the view model raises
            // synchronously in response is not copied back into the list while the list is still
            // the source of the change.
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

        /// <summary>
        /// Cast requires every selected item to be an IUIMediaItem. The first matching view-model
        /// type in the chain below receives the list, and any other DataContext gets nothing.
        /// </summary>
        private void SelectItems()
        {
            List<IUIMediaItem> mediaItemList = contentView.SelectedItems.Cast<IUIMediaItem>().ToList();
            if (mediaItemList == null)
            {
                return;
            }

            if (DataContext is MovieBrowsingViewModel movieBrowsing)
            {
                movieBrowsing.SetSelectedItems(mediaItemList);
            }
            else if (DataContext is MovieSmartAlbumBrowsingViewModel movieSmartAlbum)
            {
                movieSmartAlbum.SetSelectedItems(mediaItemList);
            }
            else if (DataContext is MovieAlbumBrowsingViewModel movieAlbum)
            {
                movieAlbum.SetSelectedItems(mediaItemList);
            }
        }

        void contentView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            // Double-clicks that land inside a CheckBox are ignored, so they do not also trigger
            // the default action.
            if (source.TryFindAncestor<CheckBox>() != null)
            {
                return; // ignore.
            }

            // A click on empty space or on anything outside a list item also does nothing.
            if (source.TryFindAncestor<Elnolin.Sdk.List.ListBoxItem>() == null)
            {
                return;
            }

            DefaultAction();
        }

        void contentView_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return triggers the default action; every other key passes through without
            // being marked handled.
            if (e.Key != Key.Return)
            {
                return;
            }

            DefaultAction();
        }

        /// <summary>
        /// Dispatches to the DefaultAction of whichever known movie view model is the DataContext,
        /// checked in the same order as SelectItems.
        /// </summary>
        private void DefaultAction()
        {
            if (DataContext is MovieBrowsingViewModel movieBrowsing)
            {
                movieBrowsing.DefaultAction();
            }
            else if (DataContext is MovieSmartAlbumBrowsingViewModel movieSmartAlbum)
            {
                movieSmartAlbum.DefaultAction();
            }
            else if (DataContext is MovieAlbumBrowsingViewModel movieAlbum)
            {
                movieAlbum.DefaultAction();
            }
        }
    }
}
