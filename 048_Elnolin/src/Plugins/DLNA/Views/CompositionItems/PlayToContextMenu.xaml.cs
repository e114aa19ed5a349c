/*
 * Supplies a context-menu entry for playing media on other devices, and exports it into the menus
 * of many view modes. The container class only loads its markup, while the item class builds its
 * submenu from PlayToModel.Instance.Items and decides its own visibility. When the item loads, it
 * subscribes to model changes and to selection changes of the current content view model, and it
 * removes both subscriptions on unload. The device-based visibility and a validity flag are static
 * and shared by all instances; a static handler on the model clears the flag, so the next call
 * rebuilds the list. The selection can then collapse the item when no selected media item is
 * online.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using System.Windows.Resources;
using System.Linq;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.Helper;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using Ellemex.MediaLibrary;
using Elnolin.ViewModels;
using System;
using Elnolin.Sdk.ViewModels;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ellemex.Library;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using System.ComponentModel;

namespace Elnolin.Plugins.DLNA.Views.CompositionItems
{
    // NonShared creation makes the composition container produce a new instance for each request,
    // and each ExportMenuContainer attribute names one view mode to export the container under.
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("MainViewMode.ImageAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.VideoAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.FaceBrowsing")]
    [ExportMenuContainer("MainViewMode.FaceBrowsing-FaceThumbnail")]
    [ExportMenuContainer("MainViewMode.FaceBrowsing-FacesGroupThumbnail")]
    [ExportMenuContainer("MainViewMode.FacesGroup")]
    [ExportMenuContainer("MainViewMode.FullScreenQuickSlideshowPlayback")]
    [ExportMenuContainer("MainViewMode.ImageEdit")]
    [ExportMenuContainer("MainViewMode.ImageSearch")]
    [ExportMenuContainer("MainViewMode.ImageVideoLibrary")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.ImageBrowsing")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.VideoBrowsing")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.FolderImageBrowsing")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.FolderVideoBrowsing")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.ImageTags")]
    [ExportMenuContainer("ImageVideoLibraryViewMode.VideoTags")]
    [ExportMenuContainer("MainViewMode.ImageMarked")]
    [ExportMenuContainer("MainViewMode.VideoMarked")]
    [ExportMenuContainer("MainViewMode.MusicBrowsing-MediaHub.MediaItemViewMode.Music.DetailView")]
    [ExportMenuContainer("MainViewMode.MusicBrowsing-MediaHub.MediaItemViewMode.Music.Overview")]
    [ExportMenuContainer("MainViewMode.MusicMarked")]
    [ExportMenuContainer("MainViewMode.MusicMarkedPlayback")]
    [ExportMenuContainer("MainViewMode.MusicPlayback")]
    [ExportMenuContainer("MainViewMode.MusicRated")]
    [ExportMenuContainer("MainViewMode.MusicRecentlyAdded")]
    [ExportMenuContainer("MainViewMode.MusicRecentlyPlayed")]
    [ExportMenuContainer("MainViewMode.MusicSearch")]
    [ExportMenuContainer("MainViewMode.MusicSmartPlaylist")]
    [ExportMenuContainer("MainViewMode.MusicSmartPlaylistPlayback")]
    [ExportMenuContainer("MainViewMode.PhotoVideoAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoNormalSmartAlbum")]
    [ExportMenuContainer("MainViewMode.VideoNormalSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoNormalSmartAlbum")]
    [ExportMenuContainer("MainViewMode.VideoRatedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoRatedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoRatedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoRecentlyAddedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoRecentlyModifiedSmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoRecentlySmartAlbum")]
    [ExportMenuContainer("MainViewMode.VideoRecentlySmartAlbum")]
    [ExportMenuContainer("MainViewMode.PhotoVideoRecentlySmartAlbum")]
    [ExportMenuContainer("MainViewMode.PlaylistEdit")]
    [ExportMenuContainer("MainViewMode.PlaylistPlayback")]
    [ExportMenuContainer("MainViewMode.ProjectBrowsing")]
    [ExportMenuContainer("MainViewMode.Publish")]
    [ExportMenuContainer("MainViewMode.SlideshowBrowsing")]
    [ExportMenuContainer("MainViewMode.SlideshowDetails")]
    [ExportMenuContainer("MainViewMode.SlideshowEdit")]
    [ExportMenuContainer("MainViewMode.SlideshowPlayback")]
    [ExportMenuContainer("MainViewMode.ImageSmartAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.VideoSmartAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.SongBrowsing")]
    [ExportMenuContainer("MainViewMode.VideoPlayback")]
    [ExportMenuContainer("MainViewMode.MovieBrowsing")]
    [ExportMenuContainer("MainViewMode.MovieSmartAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.MovieAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.TVShowBrowsing")]
    [ExportMenuContainer("MainViewMode.TVShowAlbumBrowsing")]
    [ExportMenuContainer("MainViewMode.TVShowSmartAlbumBrowsing")]
    public partial class PlayToContextMenu : CompositionItemsContainer
    {
        public PlayToContextMenu()
        {
            // Builds the visual content from the companion XAML markup.
            InitializeComponent();
        }
    }

    /// <summary>
    /// A menu item whose children are one PlayToContextSubmenuItem per model entry; it keeps those
    /// children and its visibility current while loaded.
    /// </summary>
    public sealed class PlayToContextMenuItem : MenuItem
    {
        #region Fields

        /// <summary>
        /// Counts instances across the process; each new item takes the next value as myId,
        /// starting at 1, and myId is used only in ToString.
        /// </summary>
        private static int n;
        private int myId = ++n;

        #endregion

        #region Constructor

        /// <summary>
        /// Standard constructor of the PlayToContextMenuItem class
        /// </summary>
        public PlayToContextMenuItem()
        {
            // Handlers are attached in the constructor, so Initialized, raised when initialization
            // completes, is already being listened to.
            AddHandlers();
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            // Builds a debug description from the id, the data context, then each child that is a
            // MenuItem; the as-cast skips entries that are not MenuItems, such as the Separator.
            string sRes = @"PTCMI: " + this.myId.DebugString() + " dc:" + this.DataContext.DebugString() + " ( ";

            if (this.ItemsSource != null)
            {
                foreach (object item in ItemsSource)
                {
                    MenuItem mi = item as MenuItem;

                    if (mi != null)
                    {
                        // Each child is followed by a comma, giving output such as "PTCMI: ... (
                        // a, b, )".
                        sRes += " " + mi.ToString() + ",";
                    }
                }
            }
            
            sRes += " )";

            return sRes;
        }

        #endregion

        #region Helper methods
 
        /// <summary>
        ///  Sets the default/disabled icons
        /// </summary>
        /// <param name="mi">MenuItem</param>
        /// <param name="icons">Icon set</param>
        internal static void SetIcons(MenuItem mi, IIconSet icons)
        {
            // A null set leaves the icons untouched, and each of the two URIs is applied only when
            // present, so a set holding only Default changes just the default icon.
            if (icons == null)
                return;

            if (icons.Default != null)
            {
                BitmapImage image = new BitmapImage(icons.Default);
                ContextMenuHelper.SetMenuItemIconDefault(mi, (ImageSource)image);
            }

            if (icons.Disabled != null)
            {
                BitmapImage image = new BitmapImage(icons.Disabled);
                ContextMenuHelper.SetMenuItemIconDisabled(mi, (ImageSource)image);
            }
        }

        #endregion

        #region Handlers

        private void OnInitialized(object sender, EventArgs e)
        {
            // TryFindResource returns null when no implicit MenuItem style is found, and assigning
            // that null makes the item fall back to its default style.
            Style menuItemStyle = Application.Current.TryFindResource(typeof(MenuItem)) as Style;
            this.Style = menuItemStyle;
                       
            this.Header = Strings.IDS_DLNA_PLAYTO;

            // The default and disabled icons come from pack URIs into a separate resource
            // assembly.
            IconSet playToIcons = new IconSet()
            {
                Default = new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24_green.png", UriKind.RelativeOrAbsolute),
                Disabled = new Uri("pack://application:,,,/MediaHub.Sdk;Component/Resources/Icons/PlayTo/icon_play_to_24_green_disabled.png",UriKind.RelativeOrAbsolute)
            };
            SetIcons(this, playToIcons);

            ContextMenuHelper.SetPriority(this, 13700);
            
        }

        private void AddHandlers()
        {            
            this.Initialized += OnInitialized;
            this.Loaded += OnLoaded;            
            this.Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {           
            // Subscriptions added here are paired with removals in OnUnloaded, and both handlers
            // apply the same sender check so the counts stay matched.
            if (sender != this)
                return;

            // This instance handler is added on top of the static one from the static constructor;
            // it re-applies the list and visibility on every model change while the item is
            // loaded.
            PlayToModel.Instance.PropertyChanged += ModelChanged;

            // Builds or reuses the submenu right away, so the item is correct before any model
            // change arrives.
            SetSubMenuItemsAndVisibility();

            MainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();

            // The selection handler is attached only when the current view model provides a
            // selection; the explicit cast throws if that view model is not a ViewModelBase.
            if (mainViewModel.CurrentContentViewModel is ISelectionProvider)
            {
                ((ViewModelBase)mainViewModel.CurrentContentViewModel).PropertyChanged += CurrentContentViewModel_PropertyChanged;
            }
        }
        
        /// <summary>
        /// Event handler that gets called on Unload event of the item
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The routed event args</param>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (sender != this)
                return;

            // Clearing ItemsSource forces GetSubMenuItemsAndVisibility to rebuild on the next
            // load, even while the shared isValid flag is still true.
            PlayToModel.Instance.PropertyChanged -= ModelChanged;
            // to make sure the component is recreated next time, set Itemsource to null
            ItemsSource = null;

            MainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();

            // Detaches from whichever view model is current at unload time, using the same
            // ISelectionProvider test as OnLoaded.
            if (mainViewModel.CurrentContentViewModel is ISelectionProvider)
            {
                ((ViewModelBase)mainViewModel.CurrentContentViewModel).PropertyChanged -= CurrentContentViewModel_PropertyChanged;
            }
        }
              
        private void CurrentContentViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only SelectedItems changes matter; every other notification leaves visibility as it
            // is.
            if (e.PropertyName == "SelectedItems")
            {
                MainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
                if (mainViewModel != null)
                {
                    var currentContentViewModel = mainViewModel.CurrentContentViewModel as ISelectionProvider;
                    if (currentContentViewModel != null)
                    {
                        var items = currentContentViewModel.SelectedItems.OfType<IUIMediaItem>();
                        // Any is false for an empty selection or for one with no IUIMediaItem, so
                        // both cases collapse the item; otherwise the shared device-based
                        // visibility is restored, for example Collapsed when fewer than two
                        // devices exist.
                        if (items.Any(item => !item.IsFileOffline))
                        {
                            this.Visibility = currentVisibility;
                        }
                        else
                        {
                            this.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        private void ModelChanged(object sender, EventArgs args)
        {
            // Goes through the cache check: if the static handler has already cleared isValid, the
            // list is rebuilt; otherwise only the cached visibility is applied again.
            SetSubMenuItemsAndVisibility();
        }

        private void SetSubMenuItemsAndVisibility()
        {
            var result = GetSubMenuItemsAndVisibility();

            // A null list means the cached state was reused, so the existing children stay;
            // visibility is always written, which overrides any collapse the selection handler
            // set.
            if (result.Item1 != null)
                this.ItemsSource = result.Item1;

            this.Visibility = result.Item2;
        }

        #endregion

        #region Static methods & Callbacks

        private static void StaticModelChanged(object sender, EventArgs args)
        {
            // Only a true flag is written, so further model events leave a cleared flag as it is
            // until some instance rebuilds and sets it again.
            if (isValid)
                isValid = false;
        }

        #endregion

        #region Private static members

        /// <summary>
        /// Shared by every instance: isValid tells whether the last rebuild still matches the
        /// model, and currentVisibility holds the visibility derived from the device count and
        /// permits alone, without the selection check.
        /// </summary>
        private static volatile bool isValid = false;
        private static Visibility currentVisibility;

        /// <summary>
        /// Static Constructor
        /// </summary>
        static PlayToContextMenuItem()
        {
            // Runs once before the type is first used, so the flag is cleared on model changes
            // even while no item is loaded.
            PlayToModel.Instance.PropertyChanged += StaticModelChanged;          
        }

        #endregion        

        #region Private static methods

        /// <summary>
        /// Gets the enumerable submenu items & visibilities for this menu item
        /// </summary>
        /// <returns></returns>
        private Tuple<IEnumerable<Control>, Visibility> GetSubMenuItemsAndVisibility()
        {
            // reinstantiate the controls as well here!

            IEnumerable<Control> itemsList = null;
            Visibility result = currentVisibility;

            // Rebuilds when the model changed since the last rebuild, or when this instance has no
            // children, for example after OnUnloaded cleared them; another instance's rebuild can
            // set isValid while this one still has no list.
            if (isValid == false || this.ItemsSource == null)
            {
                List<Control> controlItems = new List<Control>();
                // first check the devices
                int numberOfDevices = 0;

                if (PlayToModel.Instance != null)
                {
                    // Creates one submenu entry per model item, in model order.
                    IEnumerable<PlayToContextSubmenuItem> subMenuItems = PlayToModel.Instance.Items.Select(k => new PlayToContextSubmenuItem(k));
                    numberOfDevices = subMenuItems.Count();
                    controlItems.AddRange(subMenuItems);

                    // With more than one device, a Separator goes after the first entry, so three
                    // devices give [d0, Separator, d1, d2]; one device gives just [d0], and
                    // GetIsVisible collapses the item anyway.
                    if (numberOfDevices > 1)
                    {
                        controlItems.Insert(1, new Separator()); // separate the subitems from the current one
                    }                    
                }

                // Also: Set possible visibility, depending on the already analyzed value passed in value
                // the Visibility...
                isValid = true; // must be set once all submenu items are fetched!!!
                // The stored value depends only on the device count and the permits, so the
                // selection handler can reuse it without running this method again.
                currentVisibility = GetIsVisible(numberOfDevices) ? Visibility.Visible : Visibility.Collapsed;

                result = currentVisibility;

                // overwrite the visibility, if the controller requires that . Then the media devices must also be there.
                MainViewModel mainViewModel = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();

                if (mainViewModel != null)
                {
                    ISelectionProvider currentContentViewModel = mainViewModel.CurrentContentViewModel as ISelectionProvider;

                    // If the current view model provides no selection, the visibility stays the
                    // device-based value.
                    if (currentContentViewModel != null)
                    {
                        var items = currentContentViewModel.SelectedItems.OfType<IUIMediaItem>();

                        // When no selected media item is online, the returned visibility becomes
                        // Collapsed, except during slideshow playback; currentVisibility itself is
                        // not changed.
                        if (items.Any(item => !item.IsFileOffline))
                        {
                            // noop
                        }
                        else
                        {
                            // FOR SLIDESHOW: Do not collapse, and do not touch the content list!
                            if ((mainViewModel.CurrentPlaybackViewModel is SlideshowPlaybackViewModel) == true)
                            {
                                // For a slideshow do not modify the list!
                            }
                            else
                            {
                                // do not allow PlayTo (hide it)
                                result = Visibility.Collapsed;
                            }
                        }
                    }
                }

                // The list is returned even when empty, so a rebuild that finds no devices still
                // replaces the previous children.
                itemsList = controlItems;
            }

            // Item1 is null only when the cached state was reused, and Item2 is then the shared
            // currentVisibility.
            return new Tuple<IEnumerable<Control>, Visibility>(itemsList, result);
        }

        /// <summary>
        /// Checks if the submenu-list "not empty", i.e. contains more than the current device itself in the list.
        /// </summary>
        /// <param name="numberOfDevices">number of devices</param>
        /// <returns>visible or not</returns>
        private static bool GetIsVisible(int numberOfDevices)
        {
            // All five conditions must hold: two devices with every permit granted show the item,
            // while a single device always hides it.
            bool isVisible = (numberOfDevices >= 2) && PlayToPermit.CanPlayTo && 
                PlayToPermit.CanStream && PlayToPermit.IsMediaServerEnabled && !PlayToPermit.IsTemporarilyDisabled;

            return isVisible;
        }

        #endregion
    }
}
