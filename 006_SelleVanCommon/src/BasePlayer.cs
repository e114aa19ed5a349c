/*
 * Hosts a video player as a WPF element that drives a DirectShowBuilder and turns its events into
 * playback events for listeners. OpenSource decides whether a graph must be rebuilt, Init discards
 * a builder that does not fit the source, and LoadMediaFile or LoadTimeline asks the builder to
 * build asynchronously. Builder events pass through HandlePlaybackEvent onto the UI dispatcher,
 * and OnPlaybackEvent updates the load flag, state and position before forwarding them. Playback
 * calls and media properties do nothing, or return defaults, until MediaOpened marks the player
 * loaded. Background rendering of timelines is started and stopped around pauses and plays.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;

namespace SelleVan.Common
{
    public class BasePlayer : FrameworkElement, IPlaybackControl,IBackgroundRender
    {
        #region Param

        /// <summary>
        /// Changes only when a StateChanged event reaches OnPlaybackEvent; Pause, Stop, Seek and
        /// Reset read it to tell whether playback is running.
        /// </summary>
        protected PlaybackState _state = PlaybackState.Closed;

        protected PlayBackSource _source;

        /// <summary>
        /// Base Init never creates a builder and only discards one; HWndPlayer's Init override
        /// creates it. It has its own Dispatcher, which Uninit shuts down.
        /// </summary>
        internal DirectShowBuilder _builder;

        protected BGRendering _bgRendering;
       
        /// <summary>
        /// Pending-reload flags: LoadTimeline sets _isloading and stamps _lastPendingLoading with
        /// Environment.TickCount; ClearPendingReloads and ReloadLastPending clear them, and
        /// ReloadLastPending reopens the current source when _isNeedload is set.
        /// </summary>
        private bool _isloading=false;
        private bool _isloaded = false;
        private bool _isNeedload = false;
        private long _lastPendingLoading;

        private bool _isLoop = false;
        private bool _isAutoPlay = false;
        /// <summary>
        /// Last known position, taken from each ImageUpdated frame or, in timer mode, polled from
        /// the builder every 100 ms; it starts at -1, and Position exposes it only while loaded.
        /// </summary>
        protected long bk = -1;
       
        /// <summary>
        /// _isRunningSeek is set when Seek interrupts running playback, or follows a pause made
        /// while running; while set, frame-driven and queued PositionChanged notifications are
        /// dropped, so the position Seek reported stands. Play clears both flags.
        /// </summary>
        private bool _isRunningSeek = false;
        private bool _isRunningPause = false;

        /// <summary>
        /// Set when a timeline reload pauses running playback; the next MediaUpdated sends one
        /// PositionChanged with bk and clears it.
        /// </summary>
        private bool _isForceUpdatePosition;

        /// <summary>
        /// Timer mode: the position comes from a 100 ms DispatcherTimer that polls the builder
        /// instead of from frame events, and seeks are never optimized.
        /// </summary>
        protected bool _isPositionTimer;
        private DispatcherTimer _positionTimer;

        #endregion

        #region Log

        private DispatcherTimer _logTimer;
        /// <summary>
        /// Frames counted since the last log tick; counted only when preview logging is enabled.
        /// </summary>
        private int _logFrameRate;

        #endregion

        #region SYSTEM

        protected virtual void Init()
        {
            // Cleared on every Init so timer mode never carries over; OpenSource sets it again
            // after Init for audio files, and HWndPlayer sets it after calling this.
            _isPositionTimer = false;
            if (_source == null)
            {
                Uninit();
                return;
            }
            // A GrabberTimelineBuilder paired with a video file, or a GrabberMediaFileBuilder
            // paired with a timeline, is torn down so that a subclass can create a matching
            // builder; other builder kinds are kept.
            if (_builder != null && _builder is GrabberTimelineBuilder && _source.Type == PlayBackSourceType.VideoFile)
            {
                Uninit();
            }
            if (_builder != null && _builder is GrabberMediaFileBuilder && _source.Type == PlayBackSourceType.Timeline)
            {
                Uninit();
            }
        }

        protected virtual void Uninit()
        {
            // The background renderer is unhooked first, then disposed on its own dispatcher
            // thread, then that dispatcher is shut down.
            if (_bgRendering!=null)
            {
                _bgRendering.StateChanged -= BGRenderingStateChanged;
                _bgRendering.Dispatcher.Invoke(() => { _bgRendering.Dispose(); });
                _bgRendering.Dispatcher.InvokeShutdown();
                _bgRendering = null;
            }
            if (_builder != null)
            {
                // The builder is paused and unhooked before Dispose, so events raised while it
                // shuts down no longer reach HandlePlaybackEvent; its dispatcher shuts down
                // asynchronously, and nulling the field makes the builder-guarded members return
                // their defaults.
                _builder.Pause();
                ClearPendingReloads();
                _isloaded = false;
                _isForceUpdatePosition = false;
                _builder.MediaEventHappened -= HandlePlaybackEvent;
                _builder.Dispose();
                _builder.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal);
                _builder = null;
            }
        }


        #endregion

        #region IPlaybackSource

        public event EventHandler<PlaybackEventArgs> EventHappened;

        public virtual long Position
        {
            // After MediaClosed or Uninit this returns 0, so a bk left over from an earlier source
            // is not reported.
            get
            {
                return _isloaded ? bk : 0;
            }
        }

        public virtual PlaybackState State
        {
            get { return _state; }
        }

        public virtual bool IsLoop
        {
            get
            {
                return _isLoop;
            }
            set
            {
                _isLoop = value;
            }
        }

        public virtual bool IsAutoPlay
        {
            get
            {
                return _isAutoPlay;
            }
            set
            {
                _isAutoPlay = value;
            }
        }

        public virtual void Play()
        {
            // Background rendering stops before playing, and both seek and pause flags are reset
            // so that frame positions are reported again.
            if (!_isloaded || _builder == null) 
            {
                return;
            }
            StopBR();
            _isRunningSeek = false;
            _isRunningPause = false;
            _builder.SetEditingMode(false);
            _builder.Play();
        }

        public virtual void Pause()
        {
            if (!_isloaded || _builder == null) 
            {
                return;
            }            
                
            // Pausing running playback sets _isRunningPause, so a following Seek suppresses frame
            // positions; Refresh then asks the builder to redraw the current frame after editing
            // mode is on.
            if (_state== PlaybackState.Running)
            {
                _isRunningPause = true;
                _builder.Pause();
                _builder.SetEditingMode(true);
                Refresh();
            }
            else
            {
                _builder.Pause();
                _builder.SetEditingMode(true);
            }
        }

        public virtual void Stop()
        {
            if (!_isloaded || _builder == null) 
            {
                return;
            }
            // Running playback is paused through Pause first, so it gets the same editing-mode
            // switch and refresh before the builder stops.
            if (_state == PlaybackState.Running)
            {
                Pause();
            }
            _builder.Stop();
        }

        /// <summary>
        /// A DirectShow player has no motion tracker: nothing is tracked.
        /// </summary>
        public virtual void StartTracking(long pos, MFEditing.TrackerType trackerType)
        {
        }

        public virtual void StopMotionTracking()
        {
        }

        public virtual void Refresh()
        {
            if (!_isloaded||_builder == null) 
            {
                return;
            }
            // The flag passed is true except in timer mode.
            _builder.SeekCurrentAsync(!_isPositionTimer);
        }

        public virtual void Seek(long position,bool isOptimize=true)
        {
            // PositionChanged is raised synchronously with the requested position before any
            // check, so listeners update even with no builder or source. Example: Seek(5000) while
            // running pauses, sets _isRunningSeek, and later frames report no position until Play.
            NotifyPlaybackEvent(this, new PlaybackEventArgs(PlaybackEvent.PositionChanged, position));
            if (_builder == null||_source==null)
            {
                return;
            }
            if (_state == PlaybackState.Running)
            {
                Pause();
                _isRunningSeek = true;
            }
            if (_isRunningPause)
            {
                _isRunningSeek = true;
                _isRunningPause = false;
            }

            // Timer mode overrides the caller and always asks for an unoptimized seek.
            if(_isPositionTimer)
            {
                isOptimize = false;
            }
            if (_builder!=null)
            {
                _builder.SeekAsync(position, isOptimize);
            }
        }

        public virtual void Close()
        {
            Uninit();
            _source = null;
        }

        public virtual double SpeedRatio
        {
            get
            {
                // While not loaded, these properties return neutral defaults (speed 1, size 0×0,
                // duration 0, volume 0), and their setters are ignored.
                if (!_isloaded || _builder == null) 
                {
                    return 1;
                }
                return _builder.SpeedRatio;
            }
            set
            {
                if (!_isloaded || _builder == null) 
                {
                    return;
                }
                _builder.SpeedRatio = value;
            }
        }

        public virtual Size Resolution
        {
            get 
            {
                if (!_isloaded || _builder == null) 
                {
                    return new Size(0, 0);
                }
                return _builder.Resolution;
            }
        }

        public virtual long Duration
        {
            get 
            {
                if (!_isloaded || _builder == null) 
                {
                    return 0;
                }
                return _builder.Duration;
            }
        }

        public virtual double Volume 
        {
            get
            {
                if (!_isloaded || _builder == null) 
                {
                    return 0;
                }
                return _builder.Volume;
            }
            set
            {
                if (!_isloaded || _builder == null) 
                {
                    return;
                }
                _builder.Volume = value;
            }
        }

        public virtual void OpenSource(PlayBackSource source)
        {
            // A new source with the same video file, speed, audio index and media type does not
            // rebuild the graph. A changed StartPosition is stored and sought; otherwise a changed
            // StopPosition is stored; if neither changed, the old source object is kept. Example:
            // StartPosition 0 → 5000 only calls Seek(5000).
            if (source!=null&&_source!=null&&_source.Type==PlayBackSourceType.VideoFile&&_source.Type==source.Type
                &&_source.MediaFileName==source.MediaFileName&& _source.SpeedRatio == source.SpeedRatio
                &&_source.AudioIndex==source.AudioIndex&&_source.MediaType==source.MediaType)
            {
                if (_source.StartPosition!=source.StartPosition)
                {
                    _source = source;
                    Seek(_source.StartPosition);
                }
                else if(_source.StopPosition!=source.StopPosition)
                {
                    _source = source;
                }
                return;
            }
            _source = source;
            // A null source closes the builder through Reset but keeps the builder object; Close
            // is what disposes it.
            if (_source==null)
            {
                Reset();
                return;
            }
            // Init must run before the timer flag is set below, because Init clears
            // _isPositionTimer.
            Init();
            if (_source.Type == PlayBackSourceType.VideoFile)
            {
                if (_source.MediaType== PlaybackMediaType.IsAudio)
                {
                    _isPositionTimer = true;
                }
                LoadMediaFile();             
            }
            else
            {
                LoadTimeline();
            }
        }


        public virtual bool IsLoaded
        {
            get
            {
                return _isloaded;
            }
        }

        #endregion

        #region Method

        protected void NotifyPlaybackEventAsync(object sender, PlaybackEventArgs e)
        {
            // The _isRunningSeek test runs when the queued action executes, not when it is queued,
            // so a notification queued before a Seek is still dropped.
            Dispatcher.BeginInvoke(new Action(() => 
            {
                if (e.Event==PlaybackEvent.PositionChanged&& _isRunningSeek)
                {
                    return;
                }
                NotifyPlaybackEvent(sender, e);
            }));
        }

        protected void NotifyPlaybackEvent(object sender, PlaybackEventArgs e)
        {
            EventHappened?.Invoke(sender, e);
        }

        /// <summary>
        /// Builder events may come from the builder's own thread. OutOfMemory clears the pending
        /// flags and goes straight to listeners through Dispatcher.TryInvoke, skipping
        /// OnPlaybackEvent. Every other event is queued to OnPlaybackEvent, and its exceptions are
        /// logged.
        /// </summary>
        protected void HandlePlaybackEvent(object sender, PlaybackEventArgs e)
        {
            if (e.Event == PlaybackEvent.OutOfMemory)
            {
                ClearPendingReloads();
                _isForceUpdatePosition = false;
                try
                {
                    Action action = new Action(() => { NotifyPlaybackEvent(sender, e); });
                    Dispatcher.TryInvoke(action);
                }
                catch
                {
                }
                return;
            }
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    OnPlaybackEvent(sender, e);
                }
                catch (Exception ex)
                {
                    NVTrace.ExceptionOutput(ex);
                }

            }));
        }

        protected virtual void OnPlaybackEvent(object sender, PlaybackEventArgs e)
        {
            // ImageUpdated returns early, so here it is not forwarded to EventHappened; listeners
            // see it only as PositionChanged.
            if (e.Event == PlaybackEvent.ImageUpdated)
            {
                var bf = (PresentImageArgs)e.Data;
                if (bf != null)
                {
                    bk = bf.Position;
                    // Frames with a Pts of 1000 or less update bk but raise no PositionChanged.
                    if (_source != null && bf.Pts > 1000 && !_isRunningSeek)
                    {
                        NotifyPlaybackEventAsync(this, PlaybackEventArgs.Create(PlaybackEvent.PositionChanged, bk));
                    }
                    // A positive StopPosition on a video file ends playback: with StopPosition
                    // 8000, a frame at 8040 pauses the player and queues MediaEnded. A
                    // StopPosition of 0 or below disables the check.
                    if (_source != null && _source.Type == PlayBackSourceType.VideoFile && _source.StopPosition > 0 && bk >= _source.StopPosition)
                    {
                        Pause();
                        NotifyPlaybackEventAsync(this, PlaybackEventArgs.Create(PlaybackEvent.MediaEnded, null));
                    }
                    if (AppSolution.Configuration.Preview.IsPreviewLog)
                    {
                        _logFrameRate++;
                    }
                }
                return;
            }
            else if (e.Event == PlaybackEvent.MediaFailed || e.Event == PlaybackEvent.OutOfMemory)
            {
                ClearPendingReloads();
                _isForceUpdatePosition = false;
            }
            else if (e.Event == PlaybackEvent.StateChanged)
            {
                // The old state is compared before _state is overwritten, so a change from Running
                // to Paused starts background rendering.
                if (_state == PlaybackState.Running&& (PlaybackState)e.Data==PlaybackState.Paused)
                {
                    StartBR();
                }
                _state = (PlaybackState)e.Data;
                // The position timer is created once at 100 ms and runs only while the builder
                // reports Running.
                if (_isPositionTimer)
                {
                    if (_positionTimer==null)
                    {
                        _positionTimer = new DispatcherTimer();
                        _positionTimer.Interval = new TimeSpan(0, 0, 0, 0, 100);
                        _positionTimer.Tick += _positionTimer_Tick;
                    }
                    if ((PlaybackState)e.Data == PlaybackState.Running)
                    {
                        _positionTimer.Start();
                    }
                    else
                    {
                        _positionTimer.Stop();
                    }
                }
                // The one-second log timer is created lazily; each change to Running resets the
                // frame count before it starts.
                if (AppSolution.Configuration.Preview.IsPreviewLog)
                {
                    if ((PlaybackState)e.Data == PlaybackState.Running)
                    {
                        if (_logTimer==null)
                        {
                            _logTimer = new DispatcherTimer();
                            _logTimer.Interval = new TimeSpan(0, 0, 1);
                            _logTimer.Tick += _logTimer_Tick;
                        }
                        _logFrameRate = 0;
                        _logTimer.Start();
                    }

                    else if(_logTimer != null)
                    {
                        _logTimer.Stop();
                    }
                }

            }
            else if (e.Event == PlaybackEvent.MediaEnded)
            {
                // Seek and Play are queued rather than run inside this handler; a negative
                // StartPosition restarts from 0, and the seek is unoptimized.
                if (IsLoop)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            long p = 0;
                            if (_source != null && _source.StartPosition >= 0)
                            {
                                p = _source.StartPosition;                               
                            }
                            Seek(p, false);
                            Play();
                        }
                        catch { }
                    }));
                }
            }
            else if (e.Event == PlaybackEvent.MediaClosed)
            {
                ClearPendingReloads();
                _isloaded = false;
                _isForceUpdatePosition = false;
            }
            else if (e.Event == PlaybackEvent.MediaOpened)
            {
                // After the player is marked loaded, the seek to StartPosition and then Play or
                // Pause are queued at the same dispatcher priority, so they run in that order
                // after this handler. The source is checked again when the seek runs.
                _isloaded = true;
                ReloadLastPending(); if (_source != null && _source.StartPosition >= 0)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            if (_source!=null)
                            {
                                Seek(_source.StartPosition, false);
                            }
                        }
                        catch 
                        {
                        }
                    }));
                }
                if (IsAutoPlay)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            Play();
                        }
                        catch 
                        {
                        }
                    }));
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            Pause();
                        }
                        catch 
                        {
                        }
                    }));
                }
            }
            else if (e.Event == PlaybackEvent.MediaUpdated)
            {
                // Background rendering restarts after each graph update, and a forced position
                // from a running reload is reported once here.
                StartBR();
                ReloadLastPending();
                if (_isForceUpdatePosition && _builder != null)
                {
                    NotifyPlaybackEvent(this, new PlaybackEventArgs(PlaybackEvent.PositionChanged, bk));
                    _isForceUpdatePosition = false;
                }
            }
            NotifyPlaybackEvent(sender, e);
        }

        protected virtual void BGRenderingStateChanged(object sender, BGRenderingkEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    NotifyPlaybackEvent(sender, new PlaybackEventArgs(PlaybackEvent.BGRenderingState, e));
                }
                catch (Exception ex)
                {
                    NVTrace.ExceptionOutput(ex);
                }
            }));
        }

        #endregion

        #region Event

        /// <summary>
        /// Position is passed rather than bk, so 0 is reported while not loaded.
        /// </summary>
        private void _positionTimer_Tick(object sender, EventArgs e)
        {
            if (_builder != null)
            {
                bk = _builder.Position;
                NotifyPlaybackEvent(this, new PlaybackEventArgs(PlaybackEvent.PositionChanged, Position));
            }
        }

        /// <summary>
        /// Prints the frames presented during the last second, then starts a new count.
        /// </summary>
        private void _logTimer_Tick(object sender, EventArgs e)
        {
            Trace.WriteLine(string.Format("FrameRate : {0}", _logFrameRate));
            _logFrameRate = 0;
        }
        #endregion

        #region Private

        protected virtual void ClearPendingReloads()
        {
            _isloading = false;
            _isNeedload = false;
        }

        protected virtual void ReloadLastPending()
        {
            _isloading = false;
            if (_isNeedload&&_source!=null)
            {
                _isNeedload = false;
                OpenSource(_source);
            }
        }

        /// <summary>
        /// Unlike Uninit, this pauses and closes the graph but keeps the builder and its event
        /// subscription.
        /// </summary>
        protected virtual void Reset()
        {
            ClearPendingReloads();
            if (_state == PlaybackState.Running)
            {
                Pause();
            }
            if (_builder!=null)
            {
                _builder.Close();
            }
        }
        /// <summary>
        /// Takes the size of the first video group in _source.Timeline, which must be non-null; a
        /// timeline with no video group gives 640×480.
        /// </summary>
        private VMDResolution GetResolution()
        {
            for (int i = 0; i < _source.Timeline.GroupsCount; i++)
            {
                if(_source.Timeline.GetGroup(i).Type== NEE.TLGroupType.TLGT_VIDEO)
                {
                    return VMDResolution.FromInt(_source.Timeline.GetGroup(i).OutputFormat.VideoFormat.Width, _source.Timeline.GetGroup(i).OutputFormat.VideoFormat.Height);
                }
            }
            return VMDResolution.FromInt(640, 480);
        }

        protected virtual void LoadMediaFile()
        {
            Reset();
            if (_source==null || string.IsNullOrEmpty(_source.MediaFileName)) 
            {
                return;
            }
            // An OutSize with a non-positive width or height is replaced in the source object
            // itself: by the control's ActualWidth and ActualHeight when IsUseOutSize is set,
            // otherwise by 0×0. Example: OutSize 0×0 with IsUseOutSize on an 800×450 control
            // becomes 800×450.
            var size = _source.OutSize;           
            if (_source.OutSize.Width <= 0 || _source.OutSize.Height <= 0)
            {
                _source.OutSize = _source.IsUseOutSize ? new Size(this.ActualWidth, this.ActualHeight) : new Size(0, 0);
            }
            var p = _source;
            if (_builder != null)
            {
                _builder.BuildGraphAsync(p);
            }
        }

        protected virtual void LoadTimeline()
        {
            // Needs a builder that a subclass Init has already created; without one, nothing is
            // loaded.
            if (_builder == null)
            {
                return;
            }
            StopBR();
            // A missing timeline, or one with Duration 0 or less, closes playback instead of
            // building a graph.
            if (_source == null || _source.Timeline == null || _source.Timeline.Duration <= 0)
            {
                Reset();
                return;
            }

            // When a running timeline is reloaded, it is paused and the position is marked to be
            // re-sent after the next MediaUpdated.
            if (_state == PlaybackState.Running)
            {
                _isForceUpdatePosition = true;
                Pause();
            }

            // The reload is marked pending; ReloadLastPending clears _isloading when MediaOpened
            // or MediaUpdated arrives.
            _isloading = true;
            _isNeedload = false;
            _lastPendingLoading = Environment.TickCount;

            var p = _source;
            if (_builder != null)
            {
                _builder.BuildGraphAsync(p);
            }
        }


        #endregion

        #region BR相关 
        /// <summary>
        /// Background rendering needs the configuration switch, a builder exposing NeBRendering, a
        /// loaded source, and no video group in the timeline with a custom aspect ratio.
        /// </summary>
        protected virtual bool CanDoBR() 
        {
            if (!AppSolution.Configuration.BGRendering.IsEnabled||_builder==null||_builder.NeBRendering==null)
            {
                return false;
            }
            if (!_isloaded||_source==null)
            {
                return false;
            }
            for (int i = 0; i < _source.Timeline.GroupsCount; i++)
            {
                if (_source.Timeline.GetGroup(i).Type == NEE.TLGroupType.TLGT_VIDEO)
                {
                    if (_source.Timeline.GetGroup(i).OutputFormat.VideoFormat.AspectRatio == NEE.TLAspectRatio.TLAR_CUSTOM)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        
        public virtual void StartBR()
        {
            if (!CanDoBR())
            {
                return;
            }
            // The renderer is created and subscribed on first use and reused afterwards; each
            // start passes the timeline id and the size from GetResolution.
            if (_bgRendering==null)
            {
                _bgRendering = BGRendering.CreateBGRendering();
                _bgRendering.StateChanged += BGRenderingStateChanged;
            }
            if (_bgRendering!=null&&_builder!=null&&_builder.NeBRendering!=null)
            {
                _bgRendering.StartAsync(_builder.NeBRendering, _source.TimelineId, GetResolution());
            }
        }

        public virtual void StopBR()
        {
            // Without a builder exposing NeBRendering this does nothing, even if a renderer
            // exists.
            if (_builder == null || _builder.NeBRendering == null)
            {
                return;
            }
            if (_bgRendering!=null)
            {
                _bgRendering.Stop();
            }
        }

        public virtual void EnableBR(bool isEnable)
        {
            if (isEnable)
            {
                StartBR();
                return;
            }
            // Disabling disposes the renderer only while the builder still exposes NeBRendering,
            // but always unhooks it, shuts down its dispatcher and drops it, so the next StartBR
            // creates a fresh one.
            if (_bgRendering!=null)
            {
                if (_builder != null && _builder.NeBRendering != null)
                {
                    _bgRendering.Dispose();
                }
                _bgRendering.StateChanged -= BGRenderingStateChanged;
                _bgRendering.Dispatcher.InvokeShutdown();
                _bgRendering = null;
            }
        }

        public virtual void UpdateBRRegion(long start,long duration)
        {
            // Forwards the region only when both the builder's NeBRendering and a renderer exist.
            if (_builder == null||_builder.NeBRendering==null)
            {
                return;
            }
            if (_bgRendering!=null)
            {
                _bgRendering.UpdateRegion(start, duration);
            }
        }
        #endregion
    }
}
