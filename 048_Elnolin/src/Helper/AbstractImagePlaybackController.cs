using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using MediaController.PlayTo;
using Ellemex.Framework.MediaLibrary.Extensions;
using Ellemex.Library.Extensions;
using Ellemex.MediaLibrary;
using Elnolin.Features.Playback;
using Elnolin.Features.Playback.PlayTo;
using Elnolin.Plugins.DLNA.Helper;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using PlayCount = Elnolin.Properties.Settings;

namespace Elnolin.Helper
{
    /// <summary>
    /// Abstract class of playback controllers that implicates counting
    /// as played song/video, refreshing number of plays of played song/video etc.
    /// </summary>
    public abstract class PlaybackControllerWithPlayCount : PlaylistPlaybackController
    {
        #region Private fields

        /// <summary>
        /// Guarded by viewedLibraryItemLock, because it is written on a current item change and
        /// read in the timer tick.
        /// </summary>
        private LibraryItemViewModel viewedLibraryItem;
        private DispatcherTimer timeoutTimer;
        private object viewedLibraryItemLock = new object();
        /// <summary>
        /// Volatile because it is read and written outside the lock; true means the running item
        /// may still have its last played time set.
        /// </summary>
        private volatile bool okToIncreaseCount = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackControllerWithPlayCount"/> class.
        /// </summary>
        /// <param name="mode">The rendering mode of the player.</param>
        protected PlaybackControllerWithPlayCount(PlayerRenderingMode mode) : base(mode)
        {
            InitTimer();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackControllerWithPlayCount"/> class.
        /// </summary>
        protected PlaybackControllerWithPlayCount()
        {
            InitTimer();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackControllerWithPlayCount"/> class.
        /// </summary>
        /// <param name="playerFactory">The factory used to create the players.</param>
        /// <param name="mode">The rendering mode of the player.</param>
        protected PlaybackControllerWithPlayCount(IPlayerFactory playerFactory, PlayerRenderingMode mode) : base(playerFactory, mode)
        {
            InitTimer();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaybackControllerWithPlayCount"/> class.
        /// </summary>
        /// <param name="playerFactory">The factory used to create the players.</param>
        protected PlaybackControllerWithPlayCount(IPlayerFactory playerFactory) : base(playerFactory)
        {
            InitTimer();
        }

        #endregion

        #region Private Methods

        private void InitTimer()
        {
            // The timer starts disabled and only runs while an item is actually playing. Its
            // interval comes from the play count threshold setting, so an item counts as played
            // once it has been running that long.
            this.timeoutTimer = new DispatcherTimer(PlayCount.Default.PlayCountThresholdForMusicAndVideos, DispatcherPriority.Background, this.LastPlayedDate_Tick, this.Dispatcher)
            {
                IsEnabled = false
            };

            this.timeoutTimer.Stop();
        }

        private void LastPlayedDate_Tick(object sender, EventArgs e)
        {
            // The timer fires once per item: it is stopped first, so the last played time is
            // stamped at most once until playback starts again.
            this.timeoutTimer.Stop();
            lock (this.viewedLibraryItemLock)
            {
                if (this.viewedLibraryItem != null && this.okToIncreaseCount)
                {
                    this.viewedLibraryItem.SetLastPlayedTime(DateTime.Now);
                }
            }

            // Cleared even when no library item was set, so a later tick for the same item does
            // not stamp it again.
            this.okToIncreaseCount = false;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Called when the value of <see cref="PlaybackController.CurrentItem"/> has changed.
        /// </summary>
        /// <param name="oldValue">The old item.</param>
        /// <param name="newValue">The new item.</param>
        protected override void OnCurrentItemChanged(IUIMediaItem oldValue, IUIMediaItem newValue)
        {
            base.OnCurrentItemChanged(oldValue, newValue);

            lock (this.viewedLibraryItemLock)
            {
                // Non-library items become null here, so the tick never stamps them.
                this.viewedLibraryItem = this.CurrentItem as LibraryItemViewModel;
            }

            // A new item may be counted again, but the timer only runs if playback is active and
            // not paused.
            this.okToIncreaseCount = true;

            if (this.IsPlaying && !this.IsPaused)
            {
                this.timeoutTimer.Start();
            }
            else
            {
                this.timeoutTimer.Stop();
            }
        }

        /// <summary>
        /// Called when the playback of an item has been paused.
        /// </summary>
        protected override void OnItemPaused()
        {
            base.OnItemPaused();
            // Pausing stops the timer; the next start begins a full interval again, so paused time
            // never counts toward the threshold.
            this.timeoutTimer.Stop();
        }

        /// <summary>
        /// Called when the playback of an item has been started.
        /// </summary>
        protected override void OnItemStarted()
        {
            base.OnItemStarted();
            // Restarting the timer on each start means the threshold is measured from the latest
            // start, not accumulated across pauses.
            this.okToIncreaseCount = true;
            this.timeoutTimer.Start();
        }

        /// <summary>Called when the playback of an item reaches its end.</summary>
        protected override void OnItemFinished()
        {
            base.OnItemFinished();
            this.timeoutTimer.Stop();
            // Re-armed so that replaying the same finished item can be counted again.
            this.okToIncreaseCount = true;
        }
        #endregion

        #region IPlaybackController Overrides

        /// <summary>
        /// The controller is asked to save its current state.
        /// </summary>
        /// <returns>
        /// An <see cref="IPlaybackControllerState"/> object that describes
        /// the controllers state.
        /// </returns>
        public override IPlaybackControllerState SaveState()
        {
            return new PlaylistControllerState(this);
        }

        /// <summary>
        /// The Controller is asked to read its new state.
        /// </summary>
        /// <param name="theState">The state to read.</param>
        /// <remarks>
        /// The given state is presumably created by another controller.
        /// This method should assure that it can handle all given types
        /// of <see cref="IPlaybackControllerState"/>.
        /// </remarks>
        public override void ReadState(IPlaybackControllerState theState)
        {
            // A null state is ignored and the current settings stay as they are.
            if (theState == null)
            {
                return;
            }

            var controllerState = theState as PlaylistControllerState;
            if (controllerState == null)
            {
                // Only PlaylistControllerState is accepted; any other state type is rejected
                // rather than partly applied.
                throw new ArgumentException("theState is of wrong type", nameof(theState));
            }

            this.IsShuffleActive = controllerState.IsShuffleActive;
            this.IsRepeatActive = controllerState.IsRepeatActive;
            this.RepeatMode = controllerState.RepeatMode;

            if (controllerState.ShallPlay)
            {
                this.Play(controllerState.Items, controllerState.CurrentItem);
                // Seeking and restoring the rest of the state waits for playback to begin, so it
                // runs on a worker thread and does not block the caller.
                Ellemex.Library.Helper.SimpleTaskThreadPool.QueueUserWorkItem(
                    () => this.WaitForPlayingAndSeekAndSetState(controllerState));
            }
        }
        #endregion
    }

    #region PlaylistControllerState

    internal class PlaylistControllerState : PlaybackControllerState, IPlaylistControllerState
    {
        public PlaylistControllerState(PlaylistPlaybackController controller) : base(controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            // Items holds the playlist's collection view itself, so the saved state follows later
            // changes to that view.
            this.Items = controller.PlaylistController.CollectionView;
        }

        public override bool IsActive
        {
            // The state counts as active whenever a collection view was captured, even if that
            // view is empty.
            get { return this.Items != null; }
        }


        public IEnumerable Items { get; private set; }
    }

    #endregion
}
