using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using MediaController.PlayTo;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Features.Playback;
using Elnolin.Plugins.DLNA.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;

namespace Elnolin.Helper
{
    /// <summary>
    /// An <see cref="PlaylistPlaybackController"/> for Dashboard and Image Editing.
    /// </summary>
    internal abstract class ImagesPlaybackControllerBase : PlaybackControllerWithPlayCount
    {

        #region Fields
        /// <summary>
        /// Keys are file paths in upper case, so lookups ignore case. The map is null when the list
        /// holds duplicate paths.
        /// </summary>
        protected Dictionary<string, IUIMediaItem> filenameToMediaItemMap;
        protected ImageEditViewModelBase viewModel;
        #endregion

        #region Constructors

        protected ImagesPlaybackControllerBase(string name, IPlayerFactory playerFactory, ImageEditViewModelBase parent,
            PlayerRenderingMode mode) : base(playerFactory, mode)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            this.Name = name;

            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            this.viewModel = parent;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Get index of current playback item
        /// </summary>
        internal abstract int CurrentPlaybackIndex { get; set; }

        /// <summary>
        /// Current playback items collection
        /// </summary>
        internal abstract IList<IUIMediaItem> MediaItems { get; set; }
        #endregion
        
        #region PlaylistPlaybackController Overrides

        protected override bool IsVideoController
        {
            get
            {
                return false;
            }
        }
        public override void Play()
        {
            this.Play(this.CurrentPlaybackIndex);
        }

        /// <summary>
        /// Plays next item.
        /// </summary>
        public override void Next()
        {
            // With a mobile receiver playing an M3U playlist, the receiver moves through the list
            // itself, so the step goes to the player rather than to a new index.
            if (DLNAStreamHelper.IsMobileReceiver(Sdk.Properties.CommonSettings.Instance.DLNACurrentDeviceType)
                && Elnolin.Sdk.Properties.CommonSettings.Instance.IsM3UPlaylist)
            {
                base.MediaPlayer.Next();
            }
            else
            {
                // An index past the end is ignored by the concrete Play(int), which only plays
                // valid indexes.
                this.Play(this.CurrentPlaybackIndex + 1);
            }
        }

        /// <summary>
        /// Plays previous item.
        /// </summary>
        public override void Previous()
        {
            // Mirrors Next: a mobile receiver with an M3U playlist steps back on its own.
            if (DLNAStreamHelper.IsMobileReceiver(Sdk.Properties.CommonSettings.Instance.DLNACurrentDeviceType)
                && Elnolin.Sdk.Properties.CommonSettings.Instance.IsM3UPlaylist)
            {
                base.MediaPlayer.Previous();
            }
            else
            {
            this.Play(this.CurrentPlaybackIndex - 1);
            }

        }

        /// <summary>
        /// Called when the current position of the Controller's <see cref="PlaybackController.MediaPlayer"/> has changed.
        /// </summary>
        protected override void OnPositionChanged()
        {
        }

        internal abstract void Play(int newIndex);

        /// <summary>
        /// Determines whether the Play command can be executed.
        /// </summary>
        /// <returns>Returns <c>true</c> if the Play command can be executed; otherwise, <c>false</c>.</returns>
        protected override bool CanExecutePlay()
        {
            return (!this.IsInErrorState && base.CanExecutePlay());
        }

        /// <summary>
        /// Determines whether the Pause command can be executed.
        /// </summary>
        /// <returns>Returns <c>true</c> if the Pause command can be executed; otherwise, <c>false</c>.</returns>
        protected override bool CanExecutePause()
        {
            // Slideshows cannot be paused or stopped through commands; both always report false.
            return false;
        }

        /// <summary>
        /// Determines whether the Stop command can be executed.
        /// </summary>
        /// <returns>Returns <c>true</c> if the Stop command can be executed; otherwise, <c>false</c>.</returns>
        protected override bool CanExecuteStop()
        {
            return false;
        }

        /// <summary>
        /// Determines whether the SkipForward command can be executed.
        /// </summary>
        /// <returns>Returns <c>true</c> if the SkipForward command can be executed; otherwise, <c>false</c>.</returns>
        protected override bool CanExecuteNext()
        {
            return this.IsValidIndex(this.CurrentPlaybackIndex + 1);
        }

        /// <summary>
        /// Determines whether the SkipBackward command can be executed.
        /// </summary>
        /// <returns>Returns <c>true</c> if the SkipBackward command can be executed; otherwise, <c>false</c>.</returns>
        protected override bool CanExecutePrevious()
        {
            return this.IsValidIndex(this.CurrentPlaybackIndex - 1);
        }

        /// <summary>
        /// Checks if the given index is valid for this player.
        /// </summary>
        /// <param name="index">The index to check.</param>
        /// <returns><c>true</c> if the index is valid, <c>false</c> otherwise.</returns>
        protected bool IsValidIndex(int index)
        {
            // Valid range is 0 to Count - 1; with 3 items, indexes 0, 1 and 2 pass and 3 fails. A
            // null list rejects every index.
            return this.MediaItems != null && 0 <= index && index < this.MediaItems.Count();
        }

        public override void Play(IEnumerable items)
        {
            this.MediaItems = CreateItemsForPlayback(items);
            this.InitializeMediaItemMap(this.MediaItems);
            // For an empty list no current item is set and playback does not start.
            if (this.MediaItems.Count > 0)
            {
                this.CurrentItem = this.MediaItems.ElementAt(0);
                this.CurrentPlaybackIndex = 0;
                this.Play();
            }
        }

        protected void InitializeMediaItemMap(IEnumerable<IUIMediaItem> mediaItems)
        {
            try
            {
                // ToDictionary throws ArgumentException on a duplicate key, so two items with the
                // same path, differing only in case, make the map null.
                this.filenameToMediaItemMap = mediaItems.ToDictionary(item => item.FilePath().ToUpperInvariant());
            }
            catch (ArgumentException)
            {
                // dictionary may not be initialized if there are
                // duplicate filenames in list
                this.filenameToMediaItemMap = null;
            }
        }

        #region IPlaybackController Implementations

        /// <summary>
        /// Resets the list of items for iplayback without rebuilding the playlist.
        /// </summary>
        /// <param name="items"></param>
        public void ResetMediaItems(IEnumerable items)
        {
            // Replaces the items and the path map only. The current index and the playback are
            // left as they are, so the index can now point past the new list.
            this.MediaItems = ImagesPlaybackControllerBase.CreateItemsForPlayback(items);
            this.InitializeMediaItemMap(this.MediaItems);
        }

        /// <summary>
        /// Creates the items to be used for plaback
        /// </summary>
        /// <param name="items">list of all items which can be played (also considering playback filter in the library </param>
        /// <returns>List of items to be played</returns>
        protected static IList<IUIMediaItem> CreateItemsForPlayback(IEnumerable items)
        {
            var collection = items as ICollectionView;
            // A collection view is used only when it has a current item; otherwise its plain items
            // go through the enumerable branch below.
            if (collection != null && collection.CurrentItem != null)
            {
                // Offline files are dropped unless they are OneDrive files held offline, which are
                // kept.
                return GetSlidesFromView(collection).Where(item => !item.IsFileOffline || ((item as LibraryItemViewModel)?.IsOneDriveFileOffline ?? false)).ToList();
            }
            else if (items != null)
            {
                return items.OfType<IUIMediaItem>().Where(item => !item.IsFileOffline || ((item as LibraryItemViewModel)?.IsOneDriveFileOffline ?? false)).ToList();
            }

            // A null input gives an empty list, never null.
            return new List<IUIMediaItem>();
        }

        private static IEnumerable<IUIMediaItem> GetSlidesFromView(ICollectionView collection)
        {
            if (collection.Groups != null)
            {
                // When the view is grouped, only the group holding the current item is played.
                return collection.GetGroupFromCurrentItem(collection.CurrentItem).Items.OfType<IUIMediaItem>();
            }
            else
            {
                return collection.OfType<IUIMediaItem>();
            }
        }
        #endregion


        #endregion
    }

    /// <summary>
    /// An <see cref="PlaylistPlaybackController"/> for Image Editing.
    /// </summary>
    internal class ImagesPlaybackController : ImagesPlaybackControllerBase
    {

        #region Life and Death
        public ImagesPlaybackController(string name, ImageEditViewModel parent, IPlayerFactory playerFactory, PlayerRenderingMode mode) :
            base(name, playerFactory, parent, mode)
        {
            // The handler is removed again in Dispose; it lets this controller take over when its
            // view becomes the main view.
            this.viewModel.MainView.ViewModeChanged += this.MainViewModel_ViewModeChanged;
            var dlnaPlayer = MediaPlayer as DLNAPlayer;
            if (dlnaPlayer != null)
            {
                dlnaPlayer.CurrentUriChanged += this.DLNAPlayer_CurrentUriChanged;
            }
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                this.MainView.ViewModeChanged -= this.MainViewModel_ViewModeChanged;
                var dlnaPlayer = MediaPlayer as DLNAPlayer;
                if (dlnaPlayer != null)
                {
                    dlnaPlayer.CurrentUriChanged -= this.DLNAPlayer_CurrentUriChanged;
                }
            }
        }
        #endregion

        /// <summary>
        /// Called this happens before the PlaybackFailed event is propagated to subscribers.
        /// Should be overridden by implementing classes rather than subscribed to the
        /// PlaybackFailed event.
        /// </summary>
        /// <param name="playbackErrorEvent">The PlayBackFailedEvent</param>
        protected override void OnPlaybackFailedPrePropagate(PlaybackFailedEventArgs playbackErrorEvent)
        {
            // empty
        }

        /// <summary>
        /// Called this happens after the PlaybackFailed event is propagated to subscribers.
        /// Should be overridden by implementing classes rather than subscribed to the
        /// PlaybackFailed event.
        /// </summary>
        /// <param name="playbackErrorEvent">The PlayBackFailedEvent</param>
        protected override void OnPlaybackFailedPostPropagate(PlaybackFailedEventArgs playbackErrorEvent)
        {
            // empty
        }

        #region Public Properties and Methods

        internal override void Play(int newIndex)
        {
            if (this.IsValidIndex(newIndex))
            {
                // The whole list goes to the player with the start index; the index is stored only
                // after that call returns.
                this.MediaPlayer.PlayPlaylist(this.MediaItems, newIndex);
                this.CurrentPlaybackIndex = newIndex;
                // Makes WPF re-query CanExecute, so Next and Previous update for the new index.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }
        }

        /// <summary>
        /// Stops the playback.
        /// </summary>
        /// <returns></returns>
        public override EventWaitHandle Stop()
        {
            // An empty playlist is sent to the player first, so the player no longer holds any
            // slides before the base stop runs.
            this.MediaItems = new List<IUIMediaItem>();
            this.CurrentPlaybackIndex = 0;
            this.MediaPlayer.PlayPlaylist(this.MediaItems, 0);
            return base.Stop();
        }

        private void MainViewModel_ViewModeChanged(object sender, EventArgs e)
        {
            // if we are the new main view -> take over.
            var imageEditViewModelBase = this.MainView.CurrentContentViewModel as ImageEditViewModelBase;
            // Reference equality: only the controller whose own view model became the current
            // content takes over the local playback state.
            if (imageEditViewModelBase != null && imageEditViewModelBase == this.viewModel)
            {
                // State is read on the UI thread, because ReadState can start playback.
                InvokeInUIThread(() =>
                {
                    var state = this.viewModel.LocalPlaybackController.SaveState();
                    this.ReadState(state);
                });
            }
        }
        #endregion
        internal void DLNAPlayer_CurrentUriChanged(object sender, DLNACurrentUriChangedEventArgs args)
        {
            if(MediaItems == null)
            {
                return;
            }
            var fileUri = args.CurrentFileUri;
            var filename = Ellemex.Framework.MediaLibrary.Helper.LibraryPathHelper.GetFileNamePart(args.CurrentFileUri);
            // Matches by file name first, then by the full URI. A URI the list does not contain
            // changes nothing.
            var foundList = MediaItems.Where(k => k.FileName.Equals(filename));
            var newItem = foundList.Where(k => k.Uri == fileUri).FirstOrDefault();
            if (newItem != null)
            {
                // The player raises this event off the UI thread, so the selection is changed
                // through the dispatcher.
                base.Dispatcher.Invoke(new Action(() =>
                {
                    this.viewModel.SetNewSelectedItem(newItem, true);
                }));
            }
        }
        public override IPlaybackControllerState SaveState()
        {
            IPlaybackControllerState imagesPlaybackState = new ImagesPlaybackState(this);

            // When this controller is idle, the local controller's state of the current image edit
            // view is returned instead, so switching views keeps that playback.
            if (imagesPlaybackState.State == MediaPlayerState.Idle)
            {
                if (this.MainView.CurrentViewModel is ImageEditViewModel me
                    && me.LocalPlaybackController != null)
                {
                    imagesPlaybackState = me.LocalPlaybackController.SaveState();
                }
            }

            return imagesPlaybackState;
        }

        public override void ReadState(IPlaybackControllerState theState)
        {
            if (theState == null)
            {
                return;
            }

            var controllerState = theState as ImagesPlaybackState;
            if (controllerState == null)
            {
                throw new ArgumentException("theState is of wrong type", nameof(theState));
            }

            this.IsShuffleActive = controllerState.IsShuffleActive;
            this.IsRepeatActive = controllerState.IsRepeatActive;
            this.RepeatMode = controllerState.RepeatMode;
            // The saved list is taken over as it is, without rebuilding the path map, so
            // filenameToMediaItemMap can still describe the previous list.
            this.MediaItems = controllerState.MediaItems;
            this.CurrentPlaybackIndex = controllerState.CurrentPlaybackIndex;

            if (controllerState.ShallPlay)
            {
                this.Play();
            }
        }

        #region ImagesPlaybackControllerBase Overrides
        /// <summary>
        /// Get index of current playback item
        /// </summary>
        internal override int CurrentPlaybackIndex { get; set; }

        internal override IList<IUIMediaItem> MediaItems { get; set; }

        #endregion
    }


    #region ImagesPlaybackState
    /// <summary>
    /// The state of the <see cref="ImagesPlaybackControllerBase"/>.
    /// </summary>
    internal class ImagesPlaybackState : PlaybackControllerState
    {
        internal ImagesPlaybackState(ImagesPlaybackControllerBase controller) :
            base(controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            this.CurrentPlaybackIndex = controller.CurrentPlaybackIndex;
            this.MediaItems = controller.MediaItems;
            
            // CurrentItem stays unset when the index falls outside the list, for example index 0
            // of an empty list.
            if (this.MediaItems != null && 0 <= this.CurrentPlaybackIndex && this.CurrentPlaybackIndex < this.MediaItems.Count())
            {
                this.CurrentItem = this.MediaItems[this.CurrentPlaybackIndex];
            }
        }

        public override bool IsActive
        {
            // Unlike the playlist state, an empty list counts as inactive.
            get { return this.MediaItems != null && this.MediaItems.Any(); }
        }

        internal IList<IUIMediaItem> MediaItems { get; private set; }

        internal int CurrentPlaybackIndex { get; private set; }
    }
    #endregion
}
