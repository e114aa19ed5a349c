/*
 * Drives disc playback by funnelling every public request into a queue that a single background
 * thread drains in order. That thread owns CurrentPlayer, so calls to the player and player
 * events, which OnPlayerEvent requeues, never run at the same time. State properties are set
 * through SetValue, which posts PropertyChanged to the creating thread's SynchronizationContext.
 * Opening a disc runs DoPlay's fixed sequence: the media check, termination of the old player,
 * recording the URI, SetPlaybackUri, DoStart, SetupFinalized, then play or tear down on error.
 * Subclasses supply the media check, URI handling and next and previous. Dispose stops the player
 * on the playback thread, closes the queue and joins the thread.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Threading;
using System.Diagnostics;
using Elnolin.Features.Playback;

namespace PlaybackLibrary
{
    /// <summary>
    /// Builds and drives a disc playback: the player lives on its own playback thread, which runs
    /// every request and every player event in order; property changes are reported on the thread
    /// that created the builder (its synchronization context), or at once where it has none.
    /// </summary>
    public abstract class PlaybackBuilder : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The queue is unbounded and its actions run strictly in the order added. After
        /// CompleteAdding the consuming loop drains what is left and then ends.
        /// </summary>
        private readonly BlockingCollection<Action> playbackQueue = new BlockingCollection<Action>();
        private readonly Thread playbackThread;
        /// <summary>
        /// This is null when the builder is created on a thread without a context. In that case
        /// BeginInvoke runs notifications at once, on the thread that set the property.
        /// </summary>
        private readonly SynchronizationContext uiContext;
        private readonly RenderSurface renderSurface = new RenderSurface();
        /// <summary>
        /// This field and discType are written by DoPlay before DoStart reads them to create and
        /// open the player.
        /// </summary>
        private Uri playbackUri;
        private MediaDiscType discType;
        /// <summary>
        /// Once this is true, Playback_BeginInvoke drops requests and Playback_Invoke runs its
        /// function on the calling thread.
        /// </summary>
        private bool isDisposed;

        protected PlaybackBuilder(RenderingTargetType type)
        {
            this.RenderingTargetType = type;
            // The context must be captured here on the creating thread, because reading Current
            // later on the playback thread would not return this context.
            this.uiContext = SynchronizationContext.Current;
            this.playbackThread = new Thread(RunPlaybackThread);
            // A background thread doesn't keep the process alive if the builder is never disposed.
            this.playbackThread.IsBackground = true;
            this.playbackThread.Name = "Playback";
            this.playbackThread.Start();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<EjectCompletedEventArgs> EjectCompleted;

        /// <summary>
        /// Raised when the player opens its CPRM licence dialog (a recordable disc with CPRM).
        /// </summary>
        public event EventHandler CPRMLicenseDialogOpened;

        public RenderingTargetType RenderingTargetType { get; private set; }

        public RenderSurface RenderSurface
        {
            get { return this.renderSurface; }
        }

        /// <summary>
        /// Set and cleared only by code that runs on the playback thread. It is null before the
        /// first disc and after a terminated stop, and requests that find it null do nothing.
        /// </summary>
        protected InternalPlaybackBase CurrentPlayer { get; private set; }

        #region State

        private PlaybackErrorCode errorCode;
        /// <summary>
        /// The field starts at Stop without any notification, because the initializer bypasses
        /// SetValue.
        /// </summary>
        private MediaPlayerState playState = MediaPlayerState.Stop;
        private TimeSpan position;
        private TimeSpan duration;
        private bool canSeek;
        private bool canPause;
        private bool canStop;
        private bool canNext;
        private bool canPrevious;
        private bool canFastForward;
        private bool canFastBackward;

        public PlaybackErrorCode ErrorCode
        {
            get { return this.errorCode; }
            // Every state setter goes through SetValue, so assigning an unchanged value raises
            // nothing. The getters read fields that the playback thread writes.
            protected set { SetValue(ref this.errorCode, value, "ErrorCode"); }
        }

        public MediaPlayerState PlayState
        {
            get { return this.playState; }
            protected set { SetValue(ref this.playState, value, "PlayState"); }
        }

        public TimeSpan Position
        {
            get { return this.position; }
            protected set { SetValue(ref this.position, value, "Position"); }
        }

        public TimeSpan Duration
        {
            get { return this.duration; }
            protected set { SetValue(ref this.duration, value, "Duration"); }
        }

        public bool CanSeek
        {
            get { return this.canSeek; }
            protected set { SetValue(ref this.canSeek, value, "CanSeek"); }
        }

        public bool CanPause
        {
            get { return this.canPause; }
            protected set { SetValue(ref this.canPause, value, "CanPause"); }
        }

        public bool CanStop
        {
            get { return this.canStop; }
            protected set { SetValue(ref this.canStop, value, "CanStop"); }
        }

        public bool CanNext
        {
            get { return this.canNext; }
            protected set { SetValue(ref this.canNext, value, "CanNext"); }
        }

        public bool CanPrevious
        {
            get { return this.canPrevious; }
            protected set { SetValue(ref this.canPrevious, value, "CanPrevious"); }
        }

        public bool CanFastForward
        {
            get { return this.canFastForward; }
            protected set { SetValue(ref this.canFastForward, value, "CanFastForward"); }
        }

        public bool CanFastBackward
        {
            get { return this.canFastBackward; }
            protected set { SetValue(ref this.canFastBackward, value, "CanFastBackward"); }
        }

        #endregion

        #region Requests

        /// <summary>
        /// Plays the disc at <paramref name="uri"/>; the disc that is already playing goes on.
        /// </summary>
        public void Play(Uri uri, MediaDiscType sourceType)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            // Only the null check happens on the caller's thread. The rest runs later on the
            // playback thread, so this returns before the disc is checked or opened.
            Playback_BeginInvoke(new Action(() => DoPlay(uri, sourceType)));
        }

        public void Play()
        {
            // With no player this does nothing, and an exception from the player is traced by
            // CallPlayer instead of surfacing.
            Playback_BeginInvoke(new Action(() => CallPlayer(player => player.Play())));
        }

        public void Pause()
        {
            Playback_BeginInvoke(new Action(() => CallPlayer(player =>
            {
                // The player is asked when the action runs, not through the builder's CanPause
                // property, which is updated asynchronously.
                if (player.CanPause())
                {
                    player.Pause();
                }
            })));
        }

        public void Stop()
        {
            Playback_BeginInvoke(new Action(() => DoStopCurrentPlayback(false)));
        }

        public void Seek(TimeSpan target)
        {
            Playback_BeginInvoke(new Action(() => CallPlayer(player =>
            {
                if (player.CanSeek())
                {
                    player.Position = target;
                    // The position is read back from the player instead of using target, so the
                    // reported Position is the one the player reports after the seek.
                    this.Position = player.Position;
                }
            })));
        }

        public void Next()
        {
            Playback_BeginInvoke(new Action(ImplementNext));
        }

        public void Previous()
        {
            Playback_BeginInvoke(new Action(ImplementPrevious));
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public void Eject()
        {
            Playback_BeginInvoke(new Action(() =>
            {
                // EjectCompleted fires in every case, with false when there is no player or Eject
                // throws. It is raised on the playback thread, not posted to the creating thread.
                bool isSuccessful = false;
                InternalPlaybackBase player = this.CurrentPlayer;
                if (player != null)
                {
                    try
                    {
                        player.Eject();
                        isSuccessful = true;
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError(e.ToString());
                    }
                }
                OnEjectCompleted(new EjectCompletedEventArgs(isSuccessful));
            }));
        }

        #endregion

        #region Steps of a playback

        protected abstract bool IsMediaInUseOrInvalid(Uri uri, MediaDiscType sourceType);

        protected abstract void SetPlaybackUri(Uri uri);

        protected abstract void ImplementNext();

        protected abstract void ImplementPrevious();

        /// <summary>
        /// Creates the player and opens the disc; a disc that can't be read sets the error code.
        /// </summary>
        protected virtual void DoStart()
        {
            // Subscribing before Open lets events raised during Open reach OnPlayerEvent.
            // Assigning CurrentPlayer before Open means a failed open still leaves a player for
            // DoPlay's DoStopCurrentPlayback(true) to dispose.
            InternalPlaybackBase player = new DiscPlayback(this.discType);
            player.EventOccurred += OnPlayerEvent;
            this.CurrentPlayer = player;
            try
            {
                // Only the three exception types below are caught here. Any other exception leaves
                // DoPlay and is traced by RunPlaybackThread.
                player.Open(this.playbackUri.LocalPath);
            }
            catch (IOException e)
            {
                Trace.TraceError(e.ToString());
                // I/O and access failures both map to IOException, while unreadable data maps to
                // UnknownError.
                this.ErrorCode = PlaybackErrorCode.IOException;
            }
            catch (InvalidDataException e)
            {
                Trace.TraceError(e.ToString());
                this.ErrorCode = PlaybackErrorCode.UnknownError;
            }
            catch (UnauthorizedAccessException e)
            {
                Trace.TraceError(e.ToString());
                this.ErrorCode = PlaybackErrorCode.IOException;
            }
        }

        /// <summary>
        /// The disc is open: its duration and seek ability are taken before it plays.
        /// </summary>
        protected virtual void SetupFinalized()
        {
            InternalPlaybackBase player = this.CurrentPlayer;
            // This is skipped when opening failed, so Duration and CanSeek keep the zero and false
            // values that the earlier termination left.
            if (player != null && this.ErrorCode == PlaybackErrorCode.Success)
            {
                this.Duration = player.Duration;
                this.CanSeek = player.CanSeek();
            }
        }

        /// <summary>
        /// The base reaction is the same for every code: it refreshes Position. It runs on the
        /// playback thread and only for the current player.
        /// </summary>
        protected virtual void OnEvent(PlaybackEventCode code)
        {
            InternalPlaybackBase player = this.CurrentPlayer;
            if (player != null)
            {
                this.Position = player.Position;
            }
        }

        protected virtual void OnEjectCompleted(EjectCompletedEventArgs e)
        {
            EventHandler<EjectCompletedEventArgs> handler = this.EjectCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnCPRMLicenseDialogOpened()
        {
            EventHandler handler = this.CPRMLicenseDialogOpened;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        protected virtual void OnDisposingCurrentPlayer()
        {
            // This runs before CurrentPlayer is cleared, so it is never null here. Unsubscribing
            // stops the player from queuing further events once it is disposed.
            this.CurrentPlayer.EventOccurred -= OnPlayerEvent;
        }

        /// <summary>
        /// Clears the transport state; a terminated playback also forgets the duration.
        /// </summary>
        protected virtual void ResetPlayback(bool isTerminated)
        {
            // Position is zeroed on every stop. A plain stop keeps Duration, CanSeek, CanNext and
            // CanPrevious for the still-loaded disc, while termination clears them too.
            this.Position = TimeSpan.Zero;
            if (isTerminated)
            {
                this.Duration = TimeSpan.Zero;
                this.CanSeek = false;
                this.CanNext = false;
                this.CanPrevious = false;
            }
            this.CanPause = false;
            this.CanStop = false;
            this.CanFastForward = false;
            this.CanFastBackward = false;
        }

        /// <summary>
        /// Stops the player; a terminated playback also disposes of it.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected void DoStopCurrentPlayback(bool isTerminated)
        {
            InternalPlaybackBase player = this.CurrentPlayer;
            if (player != null)
            {
                try
                {
                    // A stop that throws is only traced, so termination and the state reset still
                    // happen.
                    player.Stop();
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.ToString());
                }
                if (isTerminated)
                {
                    // The order is unsubscribe, then clear CurrentPlayer, then dispose, so queued
                    // work that checks CurrentPlayer finds null instead of a disposed player.
                    OnDisposingCurrentPlayer();
                    this.CurrentPlayer = null;
                    player.Dispose();
                }
            }
            // These two lines run even with no player, so Stop() on an idle builder just
            // republishes the stopped state.
            this.PlayState = MediaPlayerState.Stop;
            ResetPlayback(isTerminated);
        }

        private void DoPlay(Uri uri, MediaDiscType sourceType)
        {
            // Clearing the code first lets IsMediaInUseOrInvalid report its own error, which the
            // check below reads.
            this.ErrorCode = PlaybackErrorCode.Success;
            if (IsMediaInUseOrInvalid(uri, sourceType))
            {
                // The same disc goes on; a disc that couldn't be checked keeps the error code.
                if (this.ErrorCode == PlaybackErrorCode.Success)
                {
                    CallPlayer(player => player.Play());
                }
                return;
            }

            // The old player is terminated before the new URI and disc type replace the fields, so
            // it never keeps running alongside the new one.
            DoStopCurrentPlayback(true);
            this.playbackUri = uri;
            this.discType = sourceType;
            SetPlaybackUri(uri);
            DoStart();
            SetupFinalized();
            if (this.ErrorCode == PlaybackErrorCode.Success)
            {
                CallPlayer(player => player.Play());
            }
            else
            {
                // A failed open tears down the player just created and clears the transport state.
                // ErrorCode stays set so observers see why.
                DoStopCurrentPlayback(true);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void CallPlayer(Action<InternalPlaybackBase> action)
        {
            InternalPlaybackBase player = this.CurrentPlayer;
            if (player == null)
            {
                return;
            }
            try
            {
                action(player);
            }
            catch (Exception e)
            {
                // Failures are traced and swallowed here, so a failed call to the player doesn't
                // reach the playback loop's own handler.
                Trace.TraceError(e.ToString());
            }
        }

        private void OnPlayerEvent(InternalPlaybackBase player, PlaybackEventCode code)
        {
            // Events are handled after the request that caused them, and only while their player
            // is the current one.
            Playback_BeginInvoke(new Action(() =>
            {
                // Events queued by a player before it was terminated can still arrive after it is
                // replaced. This comparison drops them.
                if (player == this.CurrentPlayer)
                {
                    OnEvent(code);
                }
            }));
        }

        #endregion

        #region Threads

        protected void Playback_BeginInvoke(Action action)
        {
            // After disposal, requests are silently dropped. This check also keeps Add from being
            // called on a queue already marked complete, which would throw.
            if (!this.isDisposed)
            {
                this.playbackQueue.Add(action);
            }
        }

        protected void Playback_Invoke(Action action)
        {
            // The action is wrapped as a function returning null, so both overloads share the same
            // queue, wait and error handling.
            Playback_Invoke<object>(() =>
            {
                action();
                return null;
            });
        }

        /// <summary>
        /// Runs the function on the playback thread and waits for its result; an exception it
        /// throws is thrown here.
        /// </summary>
        protected T Playback_Invoke<T>(Func<T> function)
        {
            // On the playback thread, queuing and then waiting would block forever, because the
            // thread would wait for itself, so the function runs inline. After disposal nothing
            // drains the queue, so it also runs inline on the caller.
            if (Thread.CurrentThread == this.playbackThread || this.isDisposed)
            {
                return function();
            }
            // These locals are captured by the lambda, written on the playback thread before
            // done.Set, and read here only after Wait returns.
            T result = default(T);
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                this.playbackQueue.Add(() =>
                {
                    try
                    {
                        result = function();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                // This blocks until the function has run, and actions already in the queue run
                // first. For example, with three requests pending, all three complete before this
                // function starts.
                done.Wait();
            }
            if (error != null)
            {
                // Only the queued path wraps the exception, with the original as InnerException.
                // The inline path above lets the exception propagate unwrapped.
                throw new InvalidOperationException(error.Message, error);
            }
            return result;
        }

        /// <summary>
        /// Runs the action on the builder's creating thread.
        /// </summary>
        protected void BeginInvoke(Action action)
        {
            if (this.uiContext != null)
            {
                // Post is asynchronous, so the playback thread doesn't wait for the creating
                // thread to handle the notification.
                this.uiContext.Post(state => action(), null);
            }
            else
            {
                action();
            }
        }

        protected void BeginReportPropertyChanged(params string[] propertyNames)
        {
            BeginInvoke(() =>
            {
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null)
                {
                    // The handler is read when the posted action runs on the creating thread, so
                    // it uses the subscribers present at that moment.
                    foreach (string name in propertyNames)
                    {
                        handler(this, new PropertyChangedEventArgs(name));
                    }
                }
            });
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void RunPlaybackThread()
        {
            // The loop blocks while the queue is empty and ends only after CompleteAdding, once
            // every remaining action has run.
            foreach (Action action in this.playbackQueue.GetConsumingEnumerable())
            {
                try
                {
                    // A failing action is traced and the loop moves on, so one bad request doesn't
                    // end the playback thread.
                    action();
                }
                catch (Exception e)
                {
                    Trace.TraceError(e.ToString());
                }
            }
        }

        private void SetValue<T>(ref T field, T value, string propertyName)
        {
            // The static Equals comparison treats two nulls as equal, and a notification is posted
            // only when the value actually changes.
            if (!Equals(field, value))
            {
                field = value;
                BeginReportPropertyChanged(propertyName);
            }
        }

        #endregion

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !this.isDisposed)
            {
                // The player is stopped and disposed on the playback thread, and this waits for it
                // to finish. isDisposed must still be false at this point; otherwise
                // Playback_Invoke would run the stop inline on this thread.
                Playback_Invoke(new Action(() => DoStopCurrentPlayback(true)));
                this.isDisposed = true;
                // Completing the queue lets the loop run any actions still queued and then exit.
                this.playbackQueue.CompleteAdding();
                // When Dispose itself runs as a queued action, joining the playback thread would
                // wait on the current thread forever, so the join is skipped.
                if (Thread.CurrentThread != this.playbackThread)
                {
                    this.playbackThread.Join();
                }
            }
        }
    }
}
