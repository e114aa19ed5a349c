using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Ellemex.Framework.FileScanner;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Library;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Helper;
using Elnolin.Properties;
using Elnolin.Resources;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.ViewModels;
using AppFileUtils = Elnolin.Sdk.Helper.FileUtils;

namespace Elnolin.ViewModels
{
    [Export]
    [ExportViewModel(("MainViewMode.BackItUpRecentlyAddedMusicPlayback"))]
    public class BackItUpRecentlyAddedMusicPlaybackViewModel : MainViewModelBase, IDragSource, IBrowsingExtension, IBrowsingViewModel, ISelectionProvider, IPlaybackViewModel, IMusicViewModel, IItemInfoSupportingViewModel
    {
        public static readonly DependencyProperty CurrentItemProperty =
            DependencyProperty.Register("CurrentItem", typeof(object), typeof(BackItUpRecentlyAddedMusicPlaybackViewModel));

        public static readonly DependencyProperty IsItemInfoVisibleProperty =
            DependencyProperty.Register("IsItemInfoVisible", typeof(bool),
                typeof(BackItUpRecentlyAddedMusicPlaybackViewModel));

        private ICollectionView repeatModes;
        /// <summary>
        /// The string identifies this controller instance. It is not the view mode key.
        /// </summary>
        private AudioPlaybackController playbackController = new AudioPlaybackController("BackItUpRecentlyAddedMusicPlaybackViewModel");
        private PropertyBinding<bool> controllerIsPlaying;
        private MediaItemDisplayMode mediaItemDisplayMode;
        private bool isShuffleActive;
        private IList<IUIMediaItem> selectedItems = MainViewModelBase.EmptyItemsList;

        /// <summary>
        /// Starts with a no-op handler, so the event can be raised without a null check.
        /// </summary>
        private event EventHandler selectionChanged = (sender, e) => { };

        //---------------------------------------------------------------------
        /// <summary>
        ///     Initializes a new instance of the <see cref="BackItUpRecentlyAddedMusicPlaybackViewModel" /> class.
        /// </summary>
        //---------------------------------------------------------------------
        public BackItUpRecentlyAddedMusicPlaybackViewModel()
        {
            // The default view over the enum values keeps its own current item. That current item
            // is the selected repeat mode, and at first it is the first enum value.
            repeatModes = CollectionViewSource.GetDefaultView(Enum.GetValues(typeof(PlaylistPlaybackRepeatMode)));
            // The repeat mode is pushed to the controller only when the current item changes. The
            // initial mode is never sent from here.
            repeatModes.CurrentChanged += repeatModes_CurrentChanged;

            // This watches the controller's IsPlaying so that dependent bindings such as the
            // global duration slider are notified when playback starts or stops.
            controllerIsPlaying = new PropertyBinding<bool>(playbackController, "IsPlaying");
            controllerIsPlaying.ValueChanged += controllerIsPlaying_ValueChanged;

            //necessary for the duration slider
            BindingOperations.SetBinding(this, CurrentItemProperty, new Binding("CurrentItem")
            {
                Source = playbackController,
                Mode = BindingMode.TwoWay
            });

            // ensure playback is stopped when app is closed
            Application.Current.MainWindow.Closing += MainWindow_Closing;
        }

        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // This check stays needed because Dispose nulls the controller, but the Closing
            // subscription is not removed here. Stopping only applies while playing or paused.
            if (playbackController != null &&
                (playbackController.IsPlaying || playbackController.IsPaused))
            {
                playbackController.Stop();
            }
        }

        protected override string ContentType
        {
            get { return "ContentType.Music"; }
        }

        public override string PlayToContentType
        {
            get { return "ContentType.Music"; }
        }

        protected override Ellemex.Framework.MediaLibrary.LibraryAdapter
            LibraryAdapter
        {
            get { return MediaLibraries.LocalLibrary; }
        }

        public override bool IsSidebarVisible
        {
            get { return true; }
        }

        public override string Title
        {
            get
            {
                // An empty or null username selects the title without the name. Otherwise the
                // username is formatted into the title.
                if (string.IsNullOrEmpty(CallManager.Instance.Username))
                {
                    return Strings.IDS_BIT_LOG_ONLINE_STORAGE1;
                }
                else
                {
                    return string.Format(CultureInfo.CurrentCulture, Strings.IDS_BIT_LOG_ONLINE_STORAGE2, CallManager.Instance.Username);
                }
            }
        }

        public override bool IsBrowsingView { get { return true; } }

        public override bool IsSearchSupported { get { return false; } }

        /// <summary>
        /// Gets the <see cref="ICollectionView" /> containing the currently displayed files.
        /// </summary>
        //---------------------------------------------------------------------
        public ICollectionView CurrentCollectionView { get; private set; }

        /// <summary>
        ///     Gets a list of selected items.
        /// </summary>
        //---------------------------------------------------------------------
        public IList<IUIMediaItem> SelectedItems
        {
            get { return selectedItems; }
        }

        /// <summary>
        ///     Gets the selected item.
        /// </summary>
        //---------------------------------------------------------------------
        [ViewModelBase.PropertyDependency("SelectedItems")]
        public IUIMediaItem SelectedItem
        {
            get
            {
                // This returns null for an empty selection as well as for a null list.
                if (selectedItems != null)
                {
                    return selectedItems.FirstOrDefault();
                }

                return null;
            }
        }

        /// <summary>
        ///     Gets whether the user has selected a single item.
        /// </summary>
        //---------------------------------------------------------------------
        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsSingleSelection
        {
            // A null list counts as a single selection, while the empty list counts as not single.
            get { return selectedItems == null || selectedItems.Count == 1; }
        }

        /// <summary>
        ///     Gets whether the user's selection is empty.
        /// </summary>
        //---------------------------------------------------------------------
        [ViewModelBase.PropertyDependency("SelectedItems")]
        public bool IsEmptySelection
        {
            get
            {
                return selectedItems == null || selectedItems.Count == 0;
            }
        }

        /// <summary>
        ///     Gets the currently active media player item.
        /// </summary>
        //---------------------------------------------------------------------
        public object CurrentItem
        {
            get { return GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        /// <summary>
        ///     Gets the set of supported repeat modes.
        /// </summary>
        //---------------------------------------------------------------------
        public IEnumerable RepeatModes
        {
            get { return repeatModes; }
        }

        /// <summary>
        ///     Gets the current repeat mode. This mode defines what happens when the currently playing
        ///     item gets finished: The playback ends, the entire selection gets repeated or ...
        /// </summary>
        //---------------------------------------------------------------------
        public PlaylistPlaybackRepeatMode RepeatMode
        {
            // The unboxing cast needs a current item in repeatModes. A null current item here
            // would throw.
            get { return (PlaylistPlaybackRepeatMode)repeatModes.CurrentItem; }
        }

        // ---------------------------------------------------------------
        /// <summary>
        ///     Determines whether the 'Normalize' settings is turned on.
        /// </summary>
        // ---------------------------------------------------------------
        public bool IsNormalizeTurnedOn
        {
            get { return Settings.Default.IsNormalizeTurnedOn; }
            set
            {
                // Every change is written to the user settings immediately. It is not held until
                // the application exits.
                Settings.Default.IsNormalizeTurnedOn = value;
                Settings.Default.Save();
                ReportPropertyChanged("IsNormalizeTurnedOn");
            }
        }

        /// <summary>
        ///     Gets whether Selection Indicators are displayed in browse mode.
        /// </summary>
        /// <value>True if selection indicators are displayed, false if not.</value>
        //---------------------------------------------------------------------
        public override bool IsMarkedSupported
        {
            get { return false; }
        }

        //---------------------------------------------------------------------
        public string ContentMode
        {
            get { return "MainViewMode.BackItUpRecentlyAddedMusicBrowsing"; }

            set
            {
                // Only the image and video mode triggers a switch, first to the browsing view and
                // then its content mode. Any other value is ignored, and the getter always reports
                // music browsing.
                if (value == "MainViewMode.BackItUpRecentlyAddedImageAndVideoBrowsing")
                {
                    MainView.TrySelectView("MainViewMode.BackItUpRecentlyAddedBrowsing");
                    CompositionHelper.Default.Container.GetExportedValue<BackItUpRecentlyAddedViewModel>().
                        ContentViewMode = "MainViewMode.BackItUpRecentlyAddedImageAndVideoBrowsing";
                }
            }
        }

        //---------------------------------------------------------------------
        /// <summary>
        ///     Gets a flag that pertains whether 'Play To' functionality
        ///     is supported in the view model.
        /// </summary>
        /// <value>True if 'Play To' is supported, false if not.</value>
        //---------------------------------------------------------------------
        public override bool CanPlayTo
        {
            get { return false; }
        }

        public string GroupingTitle
        {
            get { return Elnolin.Sdk.Resources.Strings.IDS_DATE + @":  "; }
        }

        /// <summary>
        /// Gets the current thumb view size upon selecting the view mode from the r-click menu,
        /// c-click settings icon menu is currently active
        /// </summary>
        //---------------------------------------------------------------------
        public Size ThumbnailViewItemSize { get; private set; }

        //---------------------------------------------------------------------
        protected override void OnThumbnailSizeChanged(int newValue)
        {
            // The size is stored under this view's mode key. Play(ICollectionView) reads it back
            // under the same key, so both strings must stay the same.
            KwikViewHelper.Value.SetThumbnailSize("MainViewMode.BackItUpRecentlyAddedMusicPlayback", newValue);

            // The thumbnail cell is sized from the slider value with fixed paddings. For example,
            // newValue 100 gives a width of 100 * 0.3 * 4 + 46 = 166 and a height of 100 * 0.3 * 3
            // + 78 = 168.
            var width = newValue * 0.3 * 4 + 25 + 21;
            var height = newValue * .3 * 3 + 23 + 34 + 21;
            ThumbnailViewItemSize = new Size(width, height);

            ReportPropertyChanged("ThumbnailViewItemSize");
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Is triggered when the repeat mode got changed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        //---------------------------------------------------------------------
        private void repeatModes_CurrentChanged(object sender, EventArgs e)
        {
            // Moving the current position off the list gives a null current item, which is
            // ignored. The controller then keeps its last repeat mode.
            if (repeatModes.CurrentItem != null)
            {
                var mode = (PlaylistPlaybackRepeatMode)repeatModes.CurrentItem;
                playbackController.RepeatMode = mode.ToPlaylistRepeatMode();

                ReportPropertyChanged("RepeatMode");
            }
        }

        void controllerIsPlaying_ValueChanged(object sender, PropertyChangedEventArgs<bool> e)
        {
            // All three names are raised together because the slider visibility and the current
            // item both follow the playing state.
            ReportPropertyChanged("Controller", "IsGlobalDurationSliderVisible", "CurrentItem");
        }

        /// <summary>
        /// Disposes the object
        /// </summary>
        /// <param name="disposing">Determines if the object has been disposed through finalization or not.</param>
        /// <remarks>If the user fails to call dispose explicitly then finalization will invoke dispose with disposing set to false.</remarks>
        protected override void Dispose(bool disposing)
        {
            // The base disposal runs first, and then the controller and its IsPlaying binding are
            // released and nulled. Nulling them makes a second Dispose a no-op.
            base.Dispose(disposing);

            if (playbackController != null)
            {
                playbackController.Dispose();
                playbackController = null;
            }

            if (controllerIsPlaying != null)
            {
                controllerIsPlaying.Dispose();
                controllerIsPlaying = null;
            }
        }


        protected override void OnFilesChanged(MediaLibrary sender, MediaLibraryFilesChangedEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // The view is updated only for deletions and modifications. A change that only adds
            // files returns here without touching the view.
            if (!e.Deleted.Any() && !e.Modified.Any())
            {
                return;
            }

            // The handler marshals its work to this object's dispatcher thread. The collection
            // view, its source list and the stop command are only touched there.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // The view stays null until Play(ICollectionView) has been called, so an early
                // change notification has nothing to prune.
                if (CurrentCollectionView == null)
                {
                    return;
                }

                // remove items that are hidden or deleted, the currently playing item last
                var list = CurrentCollectionView.SourceCollection as IList;
                // Pruning only happens when the view's source is an IList. For any other source
                // the remove step is skipped, but the empty check below still runs.
                if (list != null)
                {
                    var currentItem = playbackController.CurrentItem;
                    // Removal is ordered so that the item currently being played goes last.
                    // OrderBy keeps the original order for ties, and only the current item gets
                    // key 1. ToArray takes a snapshot first, because removing from the list while
                    // it is being enumerated would throw.
                    foreach (var item in list.OfType<IUIMediaItem>()
                        .Where(item => item.IsHidden || item.IsDeleted)
                        .OrderBy(item => item.Equals(currentItem) ? 1 : 0)
                        .ToArray())
                    {
                        list.Remove(item);
                    }
                }

                // Once the last item is gone, stopping also switches back to the browsing view;
                // see StopCommand. The Refresh branch only runs when something is still left.
                if (IsActive && CurrentCollectionView.IsNullOrEmpty())
                {
                    //remove the current items being played
                    if (StopCommand != null)
                    {
                        StopCommand.Execute(null);
                    }
                }
                // item might got reloaded -> update currently playing item
                else if (IsActive && e.Modified.Any())
                {
                    // Refresh makes the view re-read its items, so a modified, reloaded item is
                    // picked up for the current playback.
                    CurrentCollectionView.Refresh();
                }
            }));
        }

        /// <summary>
        /// Gets triggered when viewmodel's item context has been changed.
        /// </summary>
        //---------------------------------------------------------------------
        protected override void OnItemContextChanged(object oldValue, object newValue)
        {
            base.OnItemContextChanged(oldValue, newValue);
        }

        /// <summary>
        ///     This method gets invoked when the activation state of this view model changes to
        ///     be active.
        /// </summary>
        //---------------------------------------------------------------------
        protected override void OnActivated()
        {
            base.OnActivated();
        }

        #region Share backitup

        int GetBIUAlbumOrPlaylist()
        {
            var manager = CompositionHelper.Default.Container.GetExportedValue<PlaylistManager>();
            // The category is the id returned for the playlist named IDS_BIT_PLAYLIST_NAME, offset
            // by 40000.
            return 40000 + (int)manager.CreatePlaylistWithName(Strings.IDS_BIT_PLAYLIST_NAME);
        }

        private void DownloadFiles(IEnumerable<Elnolin.Sdk.Helper.BackItUp.File> cloudFiles, int category)
        {
            // An empty file list does nothing at all. No playlist is created and the download
            // manager is not touched.
            if (cloudFiles.Any())
            {
                // The playlist category replaces -1 only when the caller passed -1 and the
                // add-to-album-or-playlist setting is on. Any other value is passed to the
                // download manager unchanged.
                if (category == -1 && Properties.Settings.Default.BIUDownloadAddToAlbumOrPlaylist)
                    category = GetBIUAlbumOrPlaylist();

                // The local folders are re-applied from the settings before every download, so a
                // folder changed in the settings takes effect on the next download.
                CallManager.Instance.DownloadManager.SetLocalDirectories(Properties.Settings.Default.BIUDownloadImageFolder, Properties.Settings.Default.BIUDownloadVideoFolder, Properties.Settings.Default.BIUDownloadMusicFolder, Properties.Settings.Default.BIUDownloadTemporaryFolder);
                CallManager.Instance.DownloadManager.DownloadFiles(cloudFiles, category, false);
            }
        }
        #endregion
        #region IMusicViewModel members

        #region ICommandSource members


        #region BackItUp

        /// <summary>
        ///     Gets the command that toggles playback between play and stop, starting the playback of the
        ///     item first.
        /// </summary>
        //---------------------------------------------------------------------
        public ICommand StartPlaybackCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => !SelectedItems.Any(item => item.IsFileOffline),
                    ExecuteCallback = a =>
                    {
                        Play();
                    }
                };
            }
        }

        /// <summary>
        ///     Gets the command that toggles playback between play and stop, starting the playback of the
        ///     item first.
        /// </summary>
        //---------------------------------------------------------------------
        public ICommand StartPlaybackPlayPauseCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => StartPlaybackCommand.CanExecute(null) || (Controller != null && Controller.PlayPauseCommand.CanExecute(null)),
                    ExecuteCallback = a =>
                    {
                        if (StartPlaybackCommand.CanExecute(null))
                        {
                            StartPlaybackCommand.Execute(null);
                        }
                        else if (Controller != null)
                        {
                            Controller.PlayPauseCommand.Execute(null);
                        }
                    }
                };
            }
        }

        /// <summary>
        ///     Gets the command that stops playback.
        /// </summary>
        //---------------------------------------------------------------------
        public ICommand StopCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter => Controller != null && Controller.StopCommand.CanExecute(parameter),
                    ExecuteCallback = parameter =>
                    {
                        // The controller is null after Dispose, so the stop is skipped then, but
                        // the view mode reset below still runs.
                        if (Controller != null)
                        {
                            Controller.StopCommand.Execute(parameter);
                        }
                        // The main view is switched only while this view is active. The browsing
                        // view model's content mode is reset to music browsing in every case.
                        if (IsActive)
                        {
                            MainView.TrySelectView("MainViewMode.BackItUpRecentlyAddedBrowsing");

                        }
                        CompositionHelper.Default.Container.GetExportedValue<BackItUpRecentlyAddedViewModel>()
                        .ContentViewMode = "MainViewMode.BackItUpRecentlyAddedMusicBrowsing";
                    }
                };
            }
        }

        #endregion

        /// <summary>
        ///     Gets the command that starts the playback.
        /// </summary>
        //---------------------------------------------------------------------
        public ICommand PlayCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => !SelectedItems.Any(item => item.IsFileOffline),
                    ExecuteCallback = a => Play()
                };
            }
        }

        /// <summary>
        ///     Gets the command to toggle the shuffle state.
        /// </summary>
        //---------------------------------------------------------------------
        public ICommand ToggleShuffleCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => true,
                    ExecuteCallback = a =>
                    {
                        IsShuffleActive = !IsShuffleActive;
                    }
                };
            }
        }

        /// <summary>
        ///     Gets the command that changes the repeat mode.
        /// </summary>
        //---------------------------------------------------------------------
        public ICommand CycleRepeatModeCommand
        {
            // A new cycling command is created on each read. It moves the current item of
            // repeatModes, which then triggers repeatModes_CurrentChanged.
            get { return repeatModes != null ? new CycleSelectionCommand(repeatModes) : NullCommand.Default; }
        }

        #endregion

        #region IDragSource members

        /// <summary>
        /// Gets a list of items this drag source provides.
        /// </summary>
        //---------------------------------------------------------------------
        IList IDragSource.Items
        {
            // The cast assumes that the selection list also implements the non-generic IList.
            get { return (IList)SelectedItems; }
        }

        #endregion

        #region IMenuBarSupport members

        /// <summary>
        /// Gets the command that opens a file dialog to search for movies to play.
        /// </summary>
        //---------------------------------------------------------------------
        public ICommand OpenFileDialogCommand
        {
            get { return BrowsingCommands.OpenFileDialogCommand(this); }
        }

        #endregion

        #region IZoomViewModel members

        /// <summary>
        /// Gets a value indicating whether the zoom level can change between
        /// different values.
        /// </summary>
        virtual public bool CanZoom
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the zoom buttons are visible
        /// </summary>
        [ViewModelBase.PropertyDependency("MediaItemViewMode")]
        virtual public bool IsZoomVisible
        {
            get { return true; }
        }
        #endregion

        #region IAudioChoicePlaybackViewModel members

        /// <summary>
        /// Gets a flag indicating whether the media item display can be changed, e.g.
        /// from showing the default view to showing the album covers.
        /// </summary>
        //---------------------------------------------------------------------
        public virtual bool CanChangeMediaItemDisplayMode
        {
            get { return true; }
        }

        /// <summary>
        ///     Gets whether the player is allowed to show the media item selection buttons.
        /// </summary>
        //---------------------------------------------------------------------
        public virtual bool IsMediaItemDisplayModesSelectorVisible
        {
            get { return true; }
        }

        /// <summary>
        /// Gets or sets the mode for displaying media items.
        /// </summary>
        //---------------------------------------------------------------------
        public virtual MediaItemDisplayMode MediaItemDisplayMode
        {
            get { return mediaItemDisplayMode; }
            set
            {
                // The notification is raised only when the value actually changes.
                if (mediaItemDisplayMode != value)
                {
                    mediaItemDisplayMode = value;
                    ReportPropertyChanged("MediaItemDisplayMode");
                }
            }
        }

        #endregion

        #region IPlaybackViewModel members

        /// <summary>
        /// Gets the playback controller.
        /// </summary>
        //---------------------------------------------------------------------
        public PlaybackController Controller
        {
            get { return playbackController; }
        }

        /// <summary>
        /// Gets flag indicating whether the slider for the global progress should be visible.
        /// </summary>
        //---------------------------------------------------------------------
        public bool IsGlobalDurationSliderVisible
        {
            // This is read directly from the controller, so it must not be queried after Dispose
            // has nulled the controller.
            get { return playbackController.IsPlaying; }
        }

        /// <summary>
        ///     Sets the panel which contains the element used to display the
        ///     current renderer's image.
        /// </summary>
        //---------------------------------------------------------------------
        public void SetRenderingSurfaceContainer(Panel panel)
        {
        }

        /// <summary>
        /// Starts audio playback. Invoking this method prompts the view
        /// model to navigate to a presentation appropriate to the item context,
        /// it may be a grid browse view, a player or something else.
        /// </summary>
        /// <remarks>If there's an item selection then the first selected
        /// item is played back.</remarks>
        //---------------------------------------------------------------------
        public void Play()
        {
            // we have to make playback from the correct start item (selected item), 
            // because selection may have been made when playback controller doesn't exist
            var startItem = CurrentCollectionView.Cast<IUIMediaItem>()
                .Where(item => SelectedItems.Contains(item)).FirstOrDefault();

            // A null start item is passed through when no selected item is part of the view.
            // CurrentCollectionView must already be set by Play(ICollectionView), otherwise Cast
            // throws on null.
            playbackController.Play(CurrentCollectionView, startItem);
        }

        /// <summary>
        /// Starts playback with the collection which has been provided by the parameter.
        /// </summary>
        /// <param name="items">List of items to play including all necessary information.</param>
        //---------------------------------------------------------------------
        public void Play(ICollectionView items)
        {
            // A null view is rejected before any state changes, so the thumbnail size and the
            // current view stay as they were.
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            // set view size, if not set we have default size and the window would drop to full screen
            ThumbnailSize = (int)KwikViewHelper.Value.GetThumbnailSize("MainViewMode.BackItUpRecentlyAddedMusicPlayback");
            // The view is stored before playback starts. Play(), the selection provider's Items
            // and the download command all read it from here.
            CurrentCollectionView = items;
            playbackController.Play(items);
        }

        // ---------------------------------------------------------------
        #endregion

        #region ISelectionProvider members

        /// <summary>
        /// Gets the collection of current selected items.
        /// </summary>
        //---------------------------------------------------------------------
        IEnumerable ISelectionProvider.SelectedItems
        {
            get { return SelectedItems; }
        }

        /// <summary>
        /// Gets a value indicating whether the user selected a single item.
        /// </summary>
        //---------------------------------------------------------------------
        bool ISelectionProvider.IsSingleSelection
        {
            get { return IsSingleSelection; }
        }

        /// <summary>
        /// Gets a value indicating whether the user has not selected any item.
        /// </summary>
        //---------------------------------------------------------------------
        bool ISelectionProvider.IsEmptySelection
        {
            get { return IsEmptySelection; }
        }

        SelectionSource ISelectionProvider.SelectionSource
        {
            get { return SelectionSource.Area; }
        }

        /// <summary>
        /// Gets the underlying item collection of the selection provider.
        /// </summary>
        //---------------------------------------------------------------------
        IEnumerable ISelectionProvider.Items
        {
            get { return CurrentCollectionView; }
        }

        //---------------------------------------------------------------------
        GroupDescription ISelectionProvider.Description
        {
            get { return null; }
        }

        //---------------------------------------------------------------------
        SortDescription? ISelectionProvider.SortDescription
        {
            get { return null; }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// Occurs whenever the selected items do change.
        /// </summary>
        //---------------------------------------------------------------------
        event EventHandler ISelectionProvider.SelectionChanged
        {
            add { selectionChanged += value; }
            remove { selectionChanged -= value; }
        }

        /// <summary>
        /// Sets a list of selected.
        /// </summary>
        /// <param name="value">List of selected items or null if no items are selected.</param>
        //---------------------------------------------------------------------
        public void SetSelectedItems(IList<IUIMediaItem> value)
        {
            // Null is normalized to the shared empty list. Because of this, the selection getters
            // and the CanExecute callbacks never see a null list through this setter.
            selectedItems = value ?? MainViewModelBase.EmptyItemsList;

            ReportPropertyChanged("SelectedItems");
            // The slider visibility is raised together with the selection so that bound controls
            // re-query it whenever the selection changes.
            ReportPropertyChanged("IsGlobalDurationSliderVisible");
            // Subscribers are notified only after the new list and its property notifications are
            // in place.
            selectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Performs the default action for the current user
        /// selection of the selection provider.
        /// </summary>
        //---------------------------------------------------------------------
        public void DefaultAction()
        {
            Play();
        }

        #endregion

        //---------------------------------------------------------------------
        public bool IsShuffleActive
        {
            get { return isShuffleActive; }
            set
            {
                if (isShuffleActive != value)
                {
                    // The controller is updated before the field and the notification, so
                    // listeners see the controller already in the new state. Setting the same
                    // value again does nothing.
                    playbackController.IsShuffleActive = value;
                    isShuffleActive = value;
                    ReportPropertyChanged("IsShuffleActive");
                }
            }
        }

        #region IAlbumCoverViewModel members

        /// <summary>
        /// Determines whether an album cover, which is part of the specified
        /// collection view group is currently selected
        /// </summary>
        /// <param name="isSelected">Flag, whether album cover shall be selected.</param>
        /// <param name="group">Specifies the respective album cover.</param>
        //---------------------------------------------------------------------
        public void SetAlbumCoverSelected(bool isSelected, CollectionViewGroup group)
        {
        }

        #endregion

        #region IItemInfoSupportingViewModel Members

        /// <summary>
        /// Tells whether the item info is can be shown for the current selection.
        /// </summary>
        //---------------------------------------------------------------------
        public bool IsItemInfoEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Tells whether the item info is shown or not.
        /// </summary>
        //---------------------------------------------------------------------
        public bool IsItemInfoVisible
        {
            get { return (bool)GetValue(IsItemInfoVisibleProperty); }
            set
            {
                SetValue(IsItemInfoVisibleProperty, value);
            }
        }

        /// <summary>
        /// Implements the functionality to hide/show the item info panel.
        /// </summary>
        //---------------------------------------------------------------------
        public ICommand ShowItemInfoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => IsItemInfoEnabled,
                    ExecuteCallback = a => IsItemInfoVisible = !IsItemInfoVisible
                };
            }
        }

        #endregion

        #region Share backitup

        /// <summary>
        /// Gets the download command for this view model.
        /// </summary>
        //---------------------------------------------------------------------
        public ICommand DownloadFilesCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a =>
                    {
                        // All() is true for an empty collection, so the command is enabled even
                        // with nothing shown. DownloadFiles then does nothing. A source that is
                        // not an IUIMediaItem sequence disables the command.
                        var collectionData = CurrentCollectionView.SourceCollection as IEnumerable<IUIMediaItem>;
                        return collectionData != null && collectionData.All(item => item is PreviewCloudItem);
                    },
                    ExecuteCallback = a =>
                    {
                        var collectionData = CurrentCollectionView.SourceCollection as IEnumerable<IUIMediaItem>;
                        // The check is repeated at execution time because the source collection
                        // may have changed since CanExecute was last evaluated.
                        if (collectionData != null && collectionData.All(item => item is PreviewCloudItem))
                        {
                            var items = collectionData.OfType<PreviewCloudItem>();
                            // Only entries of type File are downloaded. Preview items carrying any
                            // other kind of entry are dropped silently.
                            DownloadFiles(items.Where(item => item.Entry is Elnolin.Sdk.Helper.BackItUp.File).Select(item => (Elnolin.Sdk.Helper.BackItUp.File)item.Entry).ToList(), -1);
                        }
                    }
                };
            }
        }
        #endregion

        public ICommand PlayFilesCommand
        {
            get { return PlayCommand; }
        }
        #endregion //IMusicViewModel members
    }
}
