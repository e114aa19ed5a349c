/*
 * Drives playback through a single IPlayer that the factory creates in the constructor. Commands
 * such as play, pause, stop, seek and volume go straight to that player, and the controller's
 * properties read back from it. The MediaPlayer setter hooks the player's PropertyChanged and
 * PlaybackFailed events, and those handlers update MediaPlayerState and raise the controller's own
 * notifications, mostly on the UI thread. PlaybackFailed subscribers live in a PlayerEvents holder
 * that RemoveEvents detaches and SetEvents merges into another controller. An Image surface is
 * created lazily and moved between panels, and Dispose releases the player and, when it is
 * disposable, the factory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
using Ellemex.MediaLibrary;
using Elnolin.Features.Playback;
using MediaController.PlayTo;
using PlaybackLibrary;

namespace Elnolin.Helper
{
    /// <summary>
    /// A playback controller that plays through one player (IPlayer), made by its player factory:
    /// the local player by default, a play-to device's player with DLNAPlayerFactory. The player's
    /// state, position and failures are passed on to the controller's state and events.
    /// </summary>
    public abstract class GenericPlaybackController : PlaybackController
    {
        /// <summary>
        /// Kept after construction only so that Dispose can dispose it when it implements
        /// IDisposable.
        /// </summary>
        private readonly IPlayerFactory playerFactory;
        private readonly RenderingTargetType targetType;
        /// <summary>
        /// Null when the mode is Undefined, otherwise the enum value's name; it is passed unchanged
        /// to CreatePlayer.
        /// </summary>
        private readonly string renderingMode;
        private IPlayer mediaPlayer;
        /// <summary>
        /// Holds the PlaybackFailed subscribers. RemoveEvents swaps in a new instance, so the add
        /// and remove accessors must always go through this field rather than a cached holder.
        /// </summary>
        private PlayerEvents events = new PlayerEvents();
        /// <summary>
        /// Null until the first MoveRenderingSurfaceTo call, which is why the
        /// RenderingSurfaceSource handler checks it before use.
        /// </summary>
        private Image renderingSurface;

        /// <summary>
        /// The constructors chain to the last one with these defaults: a new PlayerFactory,
        /// Undefined mode and the PlaybackControl target. For example, this constructor goes
        /// through (factory, Undefined) and then (factory, Undefined, PlaybackControl).
        /// </summary>
        protected GenericPlaybackController()
            : this(new PlayerFactory(), PlayerRenderingMode.Undefined)
        {
        }

        protected GenericPlaybackController(RenderingTargetType targetType)
            : this(new PlayerFactory(), PlayerRenderingMode.Undefined, targetType)
        {
        }

        protected GenericPlaybackController(IPlayerFactory playerFactory, RenderingTargetType targetType)
            : this(playerFactory, PlayerRenderingMode.Undefined, targetType)
        {
        }

        protected GenericPlaybackController(PlayerRenderingMode mode)
            : this(new PlayerFactory(), mode)
        {
        }

        protected GenericPlaybackController(IPlayerFactory playerFactory)
            : this(playerFactory, PlayerRenderingMode.Undefined)
        {
        }

        protected GenericPlaybackController(IPlayerFactory playerFactory, PlayerRenderingMode mode)
            : this(playerFactory, mode, RenderingTargetType.PlaybackControl)
        {
        }

        protected GenericPlaybackController(IPlayerFactory playerFactory, PlayerRenderingMode mode, RenderingTargetType targetType)
        {
            // The factory is required, because the player is created from it immediately below.
            if (playerFactory == null)
            {
                throw new ArgumentNullException(nameof(playerFactory));
            }

            this.playerFactory = playerFactory;
            this.targetType = targetType;
            // For example, Undefined gives null and any other mode gives its name as a string.
            this.renderingMode = mode == PlayerRenderingMode.Undefined ? null : mode.ToString();
            // Assigning through the property attaches the event handlers. The factory receives
            // this controller while a derived class's constructor body has not run yet.
            this.MediaPlayer = playerFactory.CreatePlayer(targetType, this.renderingMode, this);
        }

        /// <summary>
        /// Raised when the player reports that playback failed.
        /// </summary>
        public event EventHandler<PlaybackFailedEventArgs> PlaybackFailed
        {
            // Subscribes on whichever holder is current, so handlers added after a RemoveEvents go
            // to the new holder.
            add { this.events.PlaybackFailed += value; }
            remove { this.events.PlaybackFailed -= value; }
        }

        /// <summary>
        /// The player this controller plays through.
        /// </summary>
        protected internal IPlayer MediaPlayer
        {
            get
            {
                return this.mediaPlayer;
            }
            private set
            {
                // Detaches from the outgoing player so that a replaced or disposed player no
                // longer drives this controller's state or events.
                if (this.mediaPlayer != null)
                {
                    this.mediaPlayer.PropertyChanged -= this.MediaPlayer_PropertyChanged;
                    this.mediaPlayer.PlaybackFailed -= this.MediaPlayer_PlaybackFailed;
                }

                this.mediaPlayer = value;

                if (this.mediaPlayer != null)
                {
                    this.mediaPlayer.PropertyChanged += this.MediaPlayer_PropertyChanged;
                    this.mediaPlayer.PlaybackFailed += this.MediaPlayer_PlaybackFailed;
                }
            }
        }

        public RenderingTargetType TargetType
        {
            get { return this.targetType; }
        }

        /// <summary>
        /// The speeds the user steps through when changing the playback speed repeatedly.
        /// </summary>
        protected virtual IEnumerable<double> SpeedCycle
        {
            // By default this is whatever speeds the player offers; derived controllers can narrow
            // the cycle.
            get { return this.MediaPlayer.AvailableSpeeds; }
        }

        #region PlaybackController

        public override TimeSpan Duration
        {
            get { return this.MediaPlayer.Duration; }
        }

        public override TimeSpan Position
        {
            get { return this.MediaPlayer.Position; }
        }

        public override bool IsRepeatActive
        {
            get { return this.MediaPlayer.IsRepeatActive; }
            set { this.MediaPlayer.IsRepeatActive = value; }
        }

        public override double Volume
        {
            get { return this.MediaPlayer.Volume; }
        }

        public override bool Mute
        {
            get { return this.MediaPlayer.Mute; }
        }

        public override bool CanSetVolume
        {
            get { return this.MediaPlayer.CanSetVolume; }
        }

        public override bool CanMute
        {
            get { return this.MediaPlayer.CanMute; }
        }

        public override bool HasVolume
        {
            get { return this.MediaPlayer.HasVolume; }
        }

        public override bool HasIsMuted
        {
            get { return this.MediaPlayer.HasMute; }
        }

        public override void SetVolume(double value)
        {
            this.MediaPlayer.SetVolume(value);
            // Notifies after the player call, so listeners reading Volume get the player's new
            // value.
            this.ReportPropertyChanged(nameof(Volume));
        }

        public override void SetMute(bool value)
        {
            this.MediaPlayer.SetMute(value);
            this.ReportPropertyChanged(nameof(Mute));
        }

        public override void Play()
        {
            this.MediaPlayer.Play();
        }

        public override void Pause()
        {
            this.MediaPlayer.Pause();
        }

        public override EventWaitHandle Stop()
        {
            // Passes the player's wait handle through unchanged.
            return this.MediaPlayer.Stop();
        }

        public override void Next()
        {
            this.MediaPlayer.Next();
        }

        public override void Previous()
        {
            this.MediaPlayer.Previous();
        }

        /// <summary>
        /// Plays the item from its start.
        /// </summary>
        protected virtual void Play(IUIMediaItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            // CurrentItem is updated before the player is told to play the item's Uri.
            this.CurrentItem = item;
            this.MediaPlayer.Play(item.Uri);
        }

        public void Seek(TimeSpan position)
        {
            this.MediaPlayer.Seek(position);
        }

        public override void OffsetSubtitle(int delayTime)
        {
            this.MediaPlayer.OffsetSubtitle(delayTime);
        }

        protected override bool CanExecutePlay()
        {
            // Play is enabled when not starting and either not playing or paused. For example,
            // playing and paused gives true, while playing and not paused gives false.
            return this.MediaPlayer != null && !this.IsStarting && (!this.IsPlaying || this.IsPaused);
        }

        protected override bool CanExecutePause()
        {
            return this.MediaPlayer != null && this.IsPlaying && !this.IsPaused;
        }

        protected override bool CanExecuteStop()
        {
            return this.MediaPlayer != null && !this.IsStopped;
        }

        /// <summary>
        /// Next and Previous stay disabled here even though Next() and Previous() forward to the
        /// player; derived classes enable them by overriding.
        /// </summary>
        protected override bool CanExecuteNext()
        {
            return false;
        }

        protected override bool CanExecutePrevious()
        {
            return false;
        }

        public override IPlayerEvents RemoveEvents()
        {
            // Hands out the current subscribers and starts an empty holder, so this controller's
            // later failures reach none of the handed-out handlers.
            var removed = this.events;
            this.events = new PlayerEvents();
            return removed;
        }

        public override void SetEvents(IPlayerEvents events)
        {
            if (events != null)
            {
                // A null argument is ignored. The move happens only when the argument is a
                // PlayerEvents other than this controller's own holder.
                events.TransferEventsTo(this.events);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The cleanup runs only once and only for an explicit dispose; the base call runs in
            // every case.
            if (disposing && !this.IsDisposed)
            {
                var player = this.MediaPlayer;
                // Clearing the property detaches the handlers before the player is disposed, so
                // nothing the player raises while disposing reaches this controller.
                this.MediaPlayer = null;
                if (player != null)
                {
                    player.Dispose();
                }

                var disposable = this.playerFactory as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Rendering surface

        /// <summary>
        /// Shows the player's picture in the panel (moving it from the panel it was in).
        /// </summary>
        public void MoveRenderingSurfaceTo(Panel panel)
        {
            if (this.renderingSurface == null)
            {
                // Created lazily with Uniform stretch, so the picture keeps its aspect ratio
                // inside the panel.
                this.renderingSurface = new Image { Stretch = Stretch.Uniform };
            }

            var oldPanel = this.renderingSurface.Parent as Panel;
            // The surface leaves its old panel only when the target differs; with the same panel
            // it stays where it is.
            if (oldPanel != null && oldPanel != panel)
            {
                oldPanel.Children.Remove(this.renderingSurface);
            }

            // The source is refreshed from the current player on every call, and is null when
            // there is no player.
            this.renderingSurface.Source = this.MediaPlayer != null ? this.MediaPlayer.RenderingSurfaceSource : null;
            // The Parent check stops a second Add when the panel is unchanged. A null panel only
            // detaches the surface and skips OnRenderTargetAvailable.
            if (panel != null && this.renderingSurface.Parent == null)
            {
                panel.Children.Add(this.renderingSurface);
            }

            if (panel != null)
            {
                this.OnRenderTargetAvailable();
            }
        }

        /// <summary>
        /// Called once the player's picture has a place to be shown.
        /// </summary>
        protected virtual void OnRenderTargetAvailable()
        {
        }

        #endregion

        #region Failures

        /// <summary>
        /// Called before PlaybackFailed is raised.
        /// </summary>
        protected virtual void OnPlaybackFailedPrePropagate(PlaybackFailedEventArgs playbackErrorEvent)
        {
        }

        /// <summary>
        /// Called after PlaybackFailed was raised.
        /// </summary>
        protected virtual void OnPlaybackFailedPostPropagate(PlaybackFailedEventArgs playbackErrorEvent)
        {
        }

        private void MediaPlayer_PlaybackFailed(object sender, PlaybackFailedEventArgs e)
        {
            // The whole sequence runs on the UI thread in a fixed order: the pre hook, the state
            // set to Error, the event, then the post hook.
            BeginInvokeInUIThread(() =>
            {
                this.OnPlaybackFailedPrePropagate(e);
                this.MediaPlayerState = MediaPlayerState.Error;
                this.events.RaisePlaybackFailed(this, e);
                this.OnPlaybackFailedPostPropagate(e);
            });
        }

        #endregion

        private void MediaPlayer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var player = sender as IPlayer;
            // Ignores notifications from any player that is no longer the current one.
            if (player == null || player != this.mediaPlayer)
            {
                return;
            }

            switch (e.PropertyName)
            {
                case "State":
                    // State is applied on the thread that raised the notification, unlike the
                    // cases below, which are marshalled to the UI thread.
                    this.MediaPlayerState = player.State;
                    break;
                case "Position":
                    BeginInvokeInUIThread(() =>
                    {
                        this.ReportPropertyChanged(nameof(Position));
                        this.OnPositionChanged();
                    });
                    break;
                case "Duration":
                    BeginInvokeInUIThread(() =>
                    {
                        this.ReportPropertyChanged(nameof(Duration));
                        this.OnDurationChanged();
                    });
                    break;
                case "RenderingSurfaceSource":
                    BeginInvokeInUIThread(() =>
                    {
                        // Without a surface nothing is stored, and the next MoveRenderingSurfaceTo
                        // call reads the source from the player.
                        if (this.renderingSurface != null)
                        {
                            this.renderingSurface.Source = player.RenderingSurfaceSource;
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// The subscribers of a controller's player events; handed from one controller to the next
        /// when playback moves to another device.
        /// </summary>
        private sealed class PlayerEvents : IPlayerEvents
        {
            public event EventHandler<PlaybackFailedEventArgs> PlaybackFailed;

            public void RaisePlaybackFailed(object sender, PlaybackFailedEventArgs e)
            {
                if (this.PlaybackFailed != null)
                {
                    this.PlaybackFailed(sender, e);
                }
            }

            public void TransferEventsTo(IPlayerEvents target)
            {
                var other = target as PlayerEvents;
                if (other != null && other != this)
                {
                    // Merges the delegates into the target and then clears this holder, so each
                    // handler ends up in one holder only. For example, if A holds h1 and B holds
                    // h2, then after A.TransferEventsTo(B) B holds h2 and h1, and A holds none.
                    other.PlaybackFailed += this.PlaybackFailed;
                    this.PlaybackFailed = null;
                }
            }
        }
    }
}
