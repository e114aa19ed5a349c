using System;
using System.Collections;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Ellemex.Library;
using Ellemex.MediaLibrary;
using Elnolin.Features.Playback;
using Elnolin.Sdk.ViewModels;
using MediaController.PlayTo;

namespace Elnolin.Helper
{
    /// <summary>
    /// Base of the playback controllers. Subclasses supply the engine-specific parts (Play, Pause,
    /// Stop, Position, Duration, the volume). This class keeps the UI-facing state flags as
    /// dependency properties, derived from MediaPlayerState, and exposes the actions as commands.
    /// The Is*Changed events are static, so a handler sees the changes of every controller, and
    /// sender tells them apart.
    /// </summary>
    public abstract class PlaybackController : ViewModelBase, IPlaybackController, IDisposable
    {
        #region Dependency properties and static events

        public static readonly DependencyProperty IsStoppedProperty = DependencyProperty.Register("IsStopped", typeof(bool), typeof(PlaybackController), new PropertyMetadata(true, IsStopped_Changed));
        public static readonly DependencyProperty IsPlayingProperty = DependencyProperty.Register("IsPlaying", typeof(bool), typeof(PlaybackController), new PropertyMetadata(false, IsPlaying_Changed));
        public static readonly DependencyProperty IsPausedProperty = DependencyProperty.Register("IsPaused", typeof(bool), typeof(PlaybackController), new PropertyMetadata(false, IsPaused_Changed));
        public static readonly DependencyProperty IsStartingProperty = DependencyProperty.Register("IsStarting", typeof(bool), typeof(PlaybackController), new PropertyMetadata(false, IsStarting_Changed));
        public static readonly DependencyProperty IsInErrorStateProperty = DependencyProperty.Register("IsInErrorState", typeof(bool), typeof(PlaybackController), new PropertyMetadata(false, IsInErrorState_Changed));
        public static readonly DependencyProperty CurrentItemProperty = DependencyProperty.Register("CurrentItem", typeof(IUIMediaItem), typeof(PlaybackController), new PropertyMetadata(null, CurrentItem_Changed));

        public static event EventHandler CurrentItemChanged;
        public static event EventHandler IsPausedChanged;
        public static event EventHandler IsStoppedChanged;
        public static event EventHandler IsPlayingChanged;
        public static event EventHandler IsStartingChanged;
        public static event EventHandler IsInErrorStateChanged;

        #endregion

        private MediaPlayerState mediaPlayerState = MediaPlayerState.Idle;
        private PlaylistRepeatMode repeatMode;
        private bool isDisposed;

        /// <summary>
        /// Raised when the item in play has ended.
        /// </summary>
        public event EventHandler<EventArgs> ItemFinished;

        /// <summary>
        /// Raised when the last item to play has ended (nothing follows it).
        /// </summary>
        public event EventHandler<EventArgs> LastItemFinished;

        /// <summary>
        /// Raised when playback of an item starts.
        /// </summary>
        public event EventHandler<EventArgs> StartPlayback;

        /// <summary>
        /// Raised when MediaPlayerState changes.
        /// </summary>
        public event EventHandler<EventArgs> StateChanged;

        protected PlaybackController()
        {
        }

        #region State

        public bool IsStopped
        {
            get { return (bool)GetValue(IsStoppedProperty); }
            protected set { SetValue(IsStoppedProperty, value); }
        }

        /// <summary>
        /// True while a session is open, also when it is paused.
        /// </summary>
        public bool IsPlaying
        {
            get { return (bool)GetValue(IsPlayingProperty); }
            protected set { SetValue(IsPlayingProperty, value); }
        }

        public bool IsPaused
        {
            get { return (bool)GetValue(IsPausedProperty); }
            protected set { SetValue(IsPausedProperty, value); }
        }

        public bool IsStarting
        {
            get { return (bool)GetValue(IsStartingProperty); }
            protected set { SetValue(IsStartingProperty, value); }
        }

        public bool IsInErrorState
        {
            get { return (bool)GetValue(IsInErrorStateProperty); }
            protected set { SetValue(IsInErrorStateProperty, value); }
        }

        public IUIMediaItem CurrentItem
        {
            get { return (IUIMediaItem)GetValue(CurrentItemProperty); }
            set { SetValue(CurrentItemProperty, value); }
        }

        /// <summary>
        /// The player's state; setting it updates the state flags (on the UI thread).
        /// </summary>
        public MediaPlayerState MediaPlayerState
        {
            get
            {
                return this.mediaPlayerState;
            }
            protected set
            {
                if (this.mediaPlayerState == value)
                {
                    return;
                }

                var oldValue = this.mediaPlayerState;
                this.mediaPlayerState = value;
                BeginInvokeInUIThread(() => this.ApplyState(oldValue, value));
            }
        }

        public virtual bool IsRepeatActive { get; set; }

        public virtual bool IsShuffleActive { get; set; }

        public virtual PlaylistRepeatMode RepeatMode
        {
            get
            {
                return this.repeatMode;
            }
            set
            {
                if (this.repeatMode != value)
                {
                    this.repeatMode = value;
                    this.IsRepeatActive = value != PlaylistRepeatMode.None;
                    this.ReportPropertyChanged(nameof(RepeatMode));
                }
            }
        }

        /// <summary>
        /// The name of the controller (for traces and the names of derived controllers).
        /// </summary>
        protected string Name { get; set; }

        /// <summary>
        /// True for controllers that play video (they need a rendering surface).
        /// </summary>
        protected abstract bool IsVideoController { get; }

        public abstract TimeSpan Duration { get; }

        public abstract TimeSpan Position { get; }

        #endregion

        #region Volume

        public abstract double Volume { get; }

        public abstract bool Mute { get; }

        public abstract bool CanSetVolume { get; }

        public abstract bool CanMute { get; }

        public abstract bool HasVolume { get; }

        public abstract bool HasIsMuted { get; }

        public abstract void SetVolume(double value);

        public abstract void SetMute(bool value);

        /// <summary>
        /// Delays the subtitles of the playing video by the time in milliseconds; a controller without a video player
        /// has no subtitles.
        /// </summary>
        public virtual void OffsetSubtitle(int delayTime)
        {
        }

        #endregion

        #region Commands

        public ICommand PlayCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => this.CanExecutePlay(),
                    ExecuteCallback = (a) => this.Play()
                };
            }
        }

        public ICommand PauseCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => this.CanExecutePause(),
                    ExecuteCallback = (a) => this.Pause()
                };
            }
        }

        /// <summary>
        /// Pauses while playing, else plays.
        /// </summary>
        public ICommand PlayPauseCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => this.CanExecutePlay() || this.CanExecutePause(),
                    ExecuteCallback = (a) =>
                    {
                        if (this.CanExecutePause())
                        {
                            this.Pause();
                        }
                        else
                        {
                            this.Play();
                        }
                    }
                };
            }
        }

        public ICommand StopCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => this.CanExecuteStop(),
                    ExecuteCallback = (a) => this.Stop()
                };
            }
        }

        public ICommand NextCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => this.CanExecuteNext(),
                    ExecuteCallback = (a) => this.Next()
                };
            }
        }

        public ICommand PreviousCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (a) => this.CanExecutePrevious(),
                    ExecuteCallback = (a) => this.Previous()
                };
            }
        }

        protected abstract bool CanExecutePlay();

        protected abstract bool CanExecutePause();

        protected abstract bool CanExecuteStop();

        protected abstract bool CanExecuteNext();

        protected abstract bool CanExecutePrevious();

        #endregion

        #region Actions

        public abstract void Play();

        /// <summary>
        /// Plays the items (a collection view plays from its current item).
        /// </summary>
        public abstract void Play(IEnumerable items);

        public abstract void Pause();

        /// <summary>
        /// Stops playback; the handle is set once the player has stopped.
        /// </summary>
        public abstract EventWaitHandle Stop();

        public abstract void Next();

        public abstract void Previous();

        /// <summary>
        /// Stops and waits (at most 5 seconds) until the player has stopped.
        /// </summary>
        public void StopAndWait()
        {
            var handle = this.Stop();
            if (handle != null)
            {
                handle.WaitOne(TimeSpan.FromSeconds(5));
            }
        }

        public abstract IPlaybackControllerState SaveState();

        public abstract void ReadState(IPlaybackControllerState theState);

        public abstract IPlayerEvents RemoveEvents();

        public abstract void SetEvents(IPlayerEvents events);

        /// <summary>
        /// Runs the action on the application's UI thread: at once when called there, else
        /// synchronously through its dispatcher.
        /// </summary>
        public static void InvokeInUIThread(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            var application = Application.Current;
            var dispatcher = application != null ? application.Dispatcher : null;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Runs the action on the application's UI thread: at once when called there, else queued
        /// to its dispatcher (the caller doesn't wait, so a player thread never blocks on the UI).
        /// </summary>
        protected static void BeginInvokeInUIThread(Action action)
        {
            var application = Application.Current;
            var dispatcher = application != null ? application.Dispatcher : null;
            if (dispatcher == null || dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.BeginInvoke(action);
            }
        }

        #endregion

        #region Notifications for subclasses

        protected virtual void OnCurrentItemChanged(IUIMediaItem oldValue, IUIMediaItem newValue)
        {
        }

        protected virtual void OnItemStarting()
        {
        }

        protected virtual void OnItemStarted()
        {
            if (this.StartPlayback != null)
            {
                this.StartPlayback(this, EventArgs.Empty);
            }
        }

        protected virtual void OnItemPaused()
        {
        }

        protected virtual void OnItemFinished()
        {
            if (this.ItemFinished != null)
            {
                this.ItemFinished(this, EventArgs.Empty);
            }
        }

        protected void ReportLastItemFinished()
        {
            if (this.LastItemFinished != null)
            {
                this.LastItemFinished(this, EventArgs.Empty);
            }
        }

        protected virtual void OnError()
        {
        }

        protected virtual void OnPositionChanged()
        {
        }

        protected virtual void OnDurationChanged()
        {
        }

        #endregion

        #region Dispose

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            this.isDisposed = true;
        }

        protected bool IsDisposed
        {
            get { return this.isDisposed; }
        }

        #endregion

        public override string ToString()
        {
            return (this.Name ?? this.GetType().Name) + " " + this.MediaPlayerState;
        }

        #region Private

        private void ApplyState(MediaPlayerState oldValue, MediaPlayerState newValue)
        {
            bool isStarting = newValue == MediaPlayerState.Opening || newValue == MediaPlayerState.Loading;
            bool isPaused = newValue == MediaPlayerState.Pausing || newValue == MediaPlayerState.Paused;
            bool isPlaying = newValue == MediaPlayerState.Playing || isPaused;
            bool isError = newValue == MediaPlayerState.Error || newValue == MediaPlayerState.TerminateLimitation
                || newValue == MediaPlayerState.Terminated;

            this.IsStarting = isStarting;
            this.IsPaused = isPaused;
            this.IsPlaying = isPlaying;
            this.IsStopped = !isStarting && !isPlaying;
            if (isError)
            {
                this.IsInErrorState = true;
            }
            else if (isStarting || newValue == MediaPlayerState.Playing)
            {
                this.IsInErrorState = false;
            }

            this.ReportPropertyChanged(nameof(MediaPlayerState));

            if (isStarting && oldValue != MediaPlayerState.Opening && oldValue != MediaPlayerState.Loading)
            {
                this.OnItemStarting();
            }
            else if (newValue == MediaPlayerState.Playing && oldValue != MediaPlayerState.Paused && oldValue != MediaPlayerState.Pausing)
            {
                this.OnItemStarted();
            }
            else if (newValue == MediaPlayerState.Paused)
            {
                this.OnItemPaused();
            }
            else if (newValue == MediaPlayerState.Finished)
            {
                this.OnItemFinished();
            }
            else if (isError)
            {
                this.OnError();
            }

            if (this.StateChanged != null)
            {
                this.StateChanged(this, EventArgs.Empty);
            }

            CommandManager.InvalidateRequerySuggested();
        }

        private static void RaiseStatic(EventHandler handler, object sender)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }

        private static void IsStopped_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((PlaybackController)sender).ReportPropertyChanged(nameof(IsStopped));
            RaiseStatic(IsStoppedChanged, sender);
        }

        private static void IsPlaying_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((PlaybackController)sender).ReportPropertyChanged(nameof(IsPlaying));
            RaiseStatic(IsPlayingChanged, sender);
        }

        private static void IsPaused_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((PlaybackController)sender).ReportPropertyChanged(nameof(IsPaused));
            RaiseStatic(IsPausedChanged, sender);
        }

        private static void IsStarting_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((PlaybackController)sender).ReportPropertyChanged(nameof(IsStarting));
            RaiseStatic(IsStartingChanged, sender);
        }

        private static void IsInErrorState_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((PlaybackController)sender).ReportPropertyChanged(nameof(IsInErrorState));
            RaiseStatic(IsInErrorStateChanged, sender);
        }

        private static void CurrentItem_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var controller = (PlaybackController)sender;
            controller.ReportPropertyChanged(nameof(CurrentItem));
            controller.OnCurrentItemChanged(e.OldValue as IUIMediaItem, e.NewValue as IUIMediaItem);
            RaiseStatic(CurrentItemChanged, sender);
        }

        #endregion
    }
}
