/*
 * Wraps a native timeline player as a WPF element behind IPlaybackControl. Initialize checks the
 * video path with the codec detector, starts the engine player as a DX11 or DX11 VOS player
 * depending on the tracking method, and subscribes to two adapters: DX11RenderEvent turns each
 * presented frame into ImageUpdated, and PlayerEvent turns state, seek, ready, error and close
 * callbacks into PlaybackEventArgs. HandlePlaybackEvent moves every adapter event onto the
 * dispatcher, OnPlaybackEvent updates the shared _currentPosition and _state, and
 * NotifyPlaybackEvent re-raises events as EventHappened. MoveTo must run after Initialize so the
 * render window can be bound with the right _err. The check result in _err gates most playback
 * commands.
 */
namespace SelleVan.Common
{
    using MFEditing;
    using NEEPro;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// DX11 Render event implementation
    /// </summary>
    public class DX11RenderEvent : MFEditing.IRenderEvent
    {
        /// <summary>
        /// forward a presented frame as an image update
        /// </summary>
        /// <param name="pts"></param>
        public void OnPresent(UInt64 pts)
        {
            // The same pts fills both arguments of Create, so the Position that
            // MFPlayer.OnPlaybackEvent later reads equals the presented pts.
            this.InvokePresentImage(this, PresentImageArgs.Create((long)pts, (long)pts));
        }

        /// <summary>
        /// MFPlayer subscribes its HandlePlaybackEvent in Initialize and removes it again when
        /// MediaClosed is handled.
        /// </summary>
        public event EventHandler<PlaybackEventArgs> MediaEventHappened;

        /// <summary>
        /// raise the image updated event
        /// </summary>
        /// <param name="args"></param>
        protected virtual void NotifyImageUpdated(PresentImageArgs args)
        {
            // Copying the delegate to a local first means a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var h = MediaEventHappened;
            if (h != null)
            {
                // The PresentImageArgs is carried as Data; MFPlayer.OnPlaybackEvent casts e.Data
                // back to that type and turns it into PositionChanged.
                h(this, PlaybackEventArgs.Create(PlaybackEvent.ImageUpdated, args));
            }
        }

        /// <summary>
        /// present callback
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        protected virtual void InvokePresentImage(object sender, PresentImageArgs args)
        {
            this.NotifyImageUpdated(args);
        }
    }

    /// <summary>
    /// player event implementation
    /// </summary>
    public class PlayerEvent : MFEditing.IPlayerEvent
    {

        /// <summary>
        /// player start to run 
        /// </summary>
        public void OnStarted()
        {
            // The state travels as Data, and MFPlayer casts it to PlaybackState and stores it in
            // _state.
            this.NotifyStateChanged(PlaybackState.Running);
        }

        /// <summary>
        /// player is paused
        /// </summary>
        public void OnPaused()
        {
            this.NotifyStateChanged(PlaybackState.Paused);
        }

        /// <summary>
        /// player is stopped
        /// </summary>
        public void OnStopped()
        {
            this.NotifyStateChanged(PlaybackState.Stopped);
        }

        /// <summary>
        /// position is changed 
        /// </summary>
        /// <param name="pts">new position</param>
        public void OnSeeked(Int64 pts)
        {
            // The pts is forwarded as Data, but MFPlayer answers Seeked with its last presented
            // position rather than this value.
            this.NotifyMediaSeeked(pts);
        }

        public event EventHandler<PlaybackEventArgs> MediaEventHappened;

        /// <summary>
        /// notify state change
        /// </summary>
        /// <param name="state"></param>
        protected virtual void NotifyStateChanged(PlaybackState state)
        {
            //UI message handler may check state and do further things
            var h = MediaEventHappened;
            if (h != null)
            {
                // MFPlayer casts Data straight to PlaybackState, so Data must stay a PlaybackState
                // for this event.
                h(this, new PlaybackEventArgs(PlaybackEvent.StateChanged, state));
            }
        }

        /// <summary>
        /// notify position change
        /// </summary>
        /// <param name="pts"></param>
        protected virtual void NotifyMediaSeeked(long pts)
        {
            var h = MediaEventHappened;
            if (h != null)
            {
                h(this, new PlaybackEventArgs(PlaybackEvent.Seeked, pts));
            }
        }

        /// <summary>
        /// player ready
        /// </summary>
        public void OnReady()
        {
            var h = MediaEventHappened;
            if (h != null)
            {
                // MediaOpened carries null data, and MFPlayer forwards it unchanged to
                // EventHappened.
                h(this, new PlaybackEventArgs(PlaybackEvent.MediaOpened, null));
            }
        }

        /// <summary>
        /// error occurred
        /// </summary>
        /// <param name="ErrorCode"></param>
        /// <param name="ErrorMessage"></param>
        public void OnError(MFEditingErrorCode ErrorCode, string ErrorMessage)
        {
            // error treated as the source is not media file
            var h = MediaEventHappened;
            if (h != null)
            {
                // Every engine error is reported as NotSupportedMedia, with the MFEditingErrorCode
                // as Data. Handlers run before the trace line is written.
                h(this, new PlaybackEventArgs(PlaybackEvent.NotSupportedMedia, ErrorCode));
            }
            NVTrace.TraceOutput("Player error:" + ErrorCode.ToString());
        }

        /// <summary>
        /// closed event
        /// </summary>
        public void OnClosed()
        {
            var h = MediaEventHappened;
            if (h != null)
            {
                // MediaClosed makes MFPlayer remove its handler from both adapters.
                h(this, new PlaybackEventArgs(PlaybackEvent.MediaClosed, null));
            }
        }
    }

    /// <summary>
    /// MF player implementaion base on WPF
    /// </summary>
    public class MFPlayer : System.Windows.FrameworkElement, SelleVan.Common.IPlaybackControl
    {
        // constant to handle window message
        private const int WM_PAINT = 0x000F;
        private const int WM_SIZING = 0x0214;

        /// <summary>
        /// These two adapters go to the engine: _renderEvent through BindWindow in MoveTo, and
        /// _playerEvent through _player.Initialize. Both feed HandlePlaybackEvent.
        /// </summary>
        private DX11RenderEvent _renderEvent = new DX11RenderEvent();
        private PlayerEvent _playerEvent = new PlayerEvent();
        /// <summary>
        /// Created in the constructor and recreated by Initialize after Close or Release has set it
        /// to null. While it is null, every command returns without doing anything.
        /// </summary>
        private MFEditing.ITimelinePlayer _player = null;
        /// <summary>
        /// Used for the extension check in Initialize and for the OS check in SupportDX11.
        /// </summary>
        private MFEditing.IMFCodecDetect _detector = null;
        /// <summary>
        /// Hosts the render window and is replaced by each MoveTo call.
        /// </summary>
        private MediaPlayerControl _control;
        /// <summary>
        /// A value of -1 means no seek target. NotifyPlaybackEvent re-seeks only when this is 0 or
        /// more.
        /// </summary>
        private Int64 _lastSeekPos = -1;
        /// <summary>
        /// The pts of the last presented frame, written on the dispatcher thread. It is 0 before
        /// any frame is presented.
        /// </summary>
        protected Int64 _currentPosition = 0;
        /// <summary>
        /// Cleared by Play, Pause and the re-seek in NotifyPlaybackEvent.
        /// </summary>
        private bool _isRunningSeek = false;
        /// <summary>
        /// Set by Initialize. Segment selects the DX11 VOS player type and is the only method for
        /// which SetVOSPlayerMode and SetVosPlayResolution act.
        /// </summary>
        private TrackingMethod _trackingMethod;

        protected PlaybackState _state;

        /// <summary>
        /// Result of the last extension check. It starts as succeeded, and any other value turns
        /// Play, Pause, Seek, Stop, Refresh, EnableHWA and window binding into no-ops.
        /// </summary>
        private MFEditing.MFEditingErrorCode _err = MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED;

        /// <summary>
        /// init player instance as timelineplayer
        /// </summary>
        public MFPlayer()
        {
            // init player
            _player = new MFEditing.TimelinePlayerClass();
            _detector = new MFEditing.MFCodecDetectClass();
        }

        /// <summary>
        /// When the timeline is null the engine is not initialized, but the event subscriptions
        /// below are still added. Each call adds them again, so a second call delivers every event
        /// twice.
        /// </summary>
        public void Initialize(ITimeline timeline, string videoPath, TrackingMethod trackingMethod)
        {
            try
            {
                NVTrace.TraceOutput("Initialize mf player");
                _trackingMethod = trackingMethod;

                // attach to timeline 
                if (timeline != null)
                {
                    // This recreates the engine object after Close or Release has dropped it.
                    if (_player == null)
                    {
                        _player = new MFEditing.TimelinePlayerClass();
                    }

                    // If the check fails, the player stays uninitialized and the failure is stored
                    // in _err, where it blocks later commands.
                    _err = _detector.VideoExtensionCheck(videoPath);

                    if (_err == MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED)
                    {
                        if (trackingMethod == TrackingMethod.Segment)
                        {
                            _player.Initialize(timeline, TimelinePlayerType.TIMELINE_PLAYER_TYPE_DX11_VOS, this._playerEvent);
                        }
                        else
                        {
                            _player.Initialize(timeline, TimelinePlayerType.TIMELINE_PLAYER_TYPE_DX11, this._playerEvent);
                        }
                    }
                    else
                    {
                        // The failure is queued on the dispatcher instead of raised inline, so
                        // EventHappened subscribers see it after Initialize returns.
                        NotifyPlaybackEventAsync(this, PlaybackEventArgs.Create(PlaybackEvent.NotSupportedMedia, _err));
                    }
                }
            }
            catch (Exception exception)
            {
                NVTrace.ExceptionOutput(exception);
            }
            // These lines sit outside the try block, so the subscriptions are added even when
            // initialization threw or the timeline was null.
            _renderEvent.MediaEventHappened += HandlePlaybackEvent;
            _playerEvent.MediaEventHappened += HandlePlaybackEvent;

        }

        /// <summary>
        /// Engine callbacks can arrive off the UI thread, so they are posted to the dispatcher.
        /// Exceptions from handling are traced and do not reach the engine.
        /// </summary>
        protected void HandlePlaybackEvent(object sender, PlaybackEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    this.OnPlaybackEvent(sender, e);
                }
                catch (Exception exception)
                {
                    NVTrace.ExceptionOutput(exception);
                }
            }));
        }

        /// <summary>
        /// ImageUpdated is replaced by PositionChanged and is not forwarded itself. StateChanged
        /// updates _state and is forwarded through the dispatcher. Seeked first queues a
        /// PositionChanged and then is forwarded as Seeked. MediaClosed unsubscribes and is then
        /// forwarded. Other events, such as MediaOpened and NotSupportedMedia, are forwarded
        /// directly.
        /// </summary>
        protected virtual void OnPlaybackEvent(object sender, PlaybackEventArgs e)
        {
            if (e.Event == PlaybackEvent.ImageUpdated)
            {
                // This is a direct cast, so any other Data type throws. The exception is caught
                // and traced by HandlePlaybackEvent.
                PresentImageArgs data = (PresentImageArgs)e.Data;
                if (data != null)
                {
                    // Example: a frame presented at pts 40000 sets _currentPosition to 40000 and
                    // queues a PositionChanged carrying 40000.
                    this._currentPosition = data.Position;
                    NotifyPlaybackEventAsync(this, PlaybackEventArgs.Create(SelleVan.Common.PlaybackEvent.PositionChanged, this._currentPosition));
                }
                return;
            }
            if (e.Event == SelleVan.Common.PlaybackEvent.StateChanged)
            {
                this._state = (SelleVan.Common.PlaybackState)e.Data;
                // The state is stored before it is forwarded, so EventHappened subscribers already
                // read the new State. The same forward also triggers the pending-seek check in
                // NotifyPlaybackEvent.
                NotifyPlaybackEventAsync(sender, e);
                return;
            }
            if (e.Event == SelleVan.Common.PlaybackEvent.Seeked)
            {
                // This reports the last presented position, not the seek target carried in e.Data.
                NotifyPlaybackEventAsync(this, PlaybackEventArgs.Create(SelleVan.Common.PlaybackEvent.PositionChanged, this._currentPosition));
            }
            else if (e.Event == SelleVan.Common.PlaybackEvent.MediaClosed)
            {
                // After this, engine events no longer reach this player until Initialize
                // subscribes again.
                _renderEvent.MediaEventHappened -= HandlePlaybackEvent;
                _playerEvent.MediaEventHappened -= HandlePlaybackEvent;
            }
            NotifyPlaybackEvent(sender, e);
        }
        /// <summary>
        /// Queues the notification on the dispatcher, so it runs after the current dispatcher work
        /// item.
        /// </summary>
        protected void NotifyPlaybackEventAsync(object sender, PlaybackEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                NotifyPlaybackEvent(sender, e);
            }));
        }
        /// <summary>
        /// EventHappened is raised first, and then a recorded seek target is applied once the
        /// engine reports Paused.
        /// </summary>
        protected void NotifyPlaybackEvent(object sender, PlaybackEventArgs e)
        {
            var h = EventHappened;
            if (h != null)
            {
                h(sender, e);
            }

            // if it's running a seek, and called pause firstly.
            // then we should seek again after pausing.
            // we should do seek pos after pause. because pause operation update the pos
            if (_isRunningSeek && e.Event == PlaybackEvent.StateChanged && (PlaybackState)e.Data == PlaybackState.Paused)
            {
                // The flag is cleared after seeking, so each recorded target is applied on one
                // pause only.
                if (_lastSeekPos >= 0)
                {
                    _player.Seek(_lastSeekPos);
                    _isRunningSeek = false;
                }
            }
        }

        /// <summary>
        /// These explicit interface members are reachable only through IPlaybackControl. IsLoaded
        /// forwards to the element's own FrameworkElement.IsLoaded.
        /// </summary>
        bool IPlaybackControl.IsLoaded
        {
            get
            {
                return this.IsLoaded;
            }
        }

        /// <summary>
        /// Returns the last state taken from a StateChanged event, or the enum's default value
        /// before any such event.
        /// </summary>
        PlaybackState IPlaybackControl.State
        {
            get { return _state; }
        }

        // The engine player has no volume, loop or auto-play setting and reports no size or length
        // of its own: reads give the defaults and writes are ignored, as with SpeedRatio.
        double IPlaybackControl.Volume
        {
            get { return 1; }
            set { }
        }

        bool IPlaybackControl.IsLoop
        {
            get { return false; }
            set { }
        }

        bool IPlaybackControl.IsAutoPlay
        {
            get { return false; }
            set { }
        }

        Size IPlaybackControl.Resolution
        {
            get { return Size.Empty; }
        }

        long IPlaybackControl.Duration
        {
            get { return 0; }
        }

        public long Position
        {
            get { return _currentPosition; }
        }

        public double SpeedRatio
        {
            get
            {
                return 1;
            }
            set
            {
            }
        }

        /// <summary>
        /// Every path that raises this runs on the dispatcher thread, either from OnPlaybackEvent
        /// or from a queued NotifyPlaybackEventAsync.
        /// </summary>
        public event EventHandler<PlaybackEventArgs> EventHappened;

        /// <summary>
        /// stop media and free reource
        /// </summary>
        public void Close()
        {
            // Shutdown and Release combined. Afterwards Initialize can create a new engine object.
            if (_player != null)
            {
                NVTrace.TraceOutput("Player.Shutdown()");
                _player.Shutdown();  // 停止并关闭媒体
                if (Marshal.IsComObject(_player)) Marshal.ReleaseComObject(_player);
                _player = null;         // 停止工作
            }
        }

        /// <summary>
        /// shut down player and associated resource
        /// </summary>
        public void Shutdown()
        {
            // The engine object is kept here, so Release or Close is still needed to free it.
            if (_player != null)
            {
                NVTrace.TraceOutput("Player.Shutdown()");
                _player.Shutdown();  // 停止并关闭媒体
            }
        }

        /// <summary>
        /// realease player object
        /// </summary>
        public void Release()
        {
            if (_player != null)
            {
                // ReleaseComObject is called only when the player is a COM wrapper. Nulling the
                // field turns later commands into no-ops.
                if (Marshal.IsComObject(_player)) Marshal.ReleaseComObject(_player);
                _player = null;
            }
        }

        /// <summary>
        /// move player window render window to new panel
        /// </summary>
        /// <param name="newPanel"></param>
        public void MoveTo(Panel newPanel)
        {
            // The old panel's SizeChanged handler is removed too, so resizing that panel no longer
            // resizes the renderer.
            if (_control != null)
            {
                // The old control is removed from the panel it was in, along with that panel's
                // resize handler.
                var oldPanel = _control.Parent as Panel;
                if (oldPanel != null)
                {
                    oldPanel.Children.Remove(_control);
                    oldPanel.SizeChanged -= renderingPanel_SizeChanged;
                }
                _control = null;
            }

            // Every call creates a new host and a new native window, so the engine is bound again
            // to the new handle.
            _control = new MediaPlayerControl();
            NVTrace.TraceOutput("Bind Player window");

            try
            {
                // Binding is skipped when the player is gone or the extension check failed, but
                // the control is still added to the panel.
                if (_player != null && _err == MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED)
                {
                    _player.BindWindow((long)_control.Child.Handle, _renderEvent);
                }
            }
            catch (Exception exception)
            {
                NVTrace.ExceptionOutput(exception);
            }

            newPanel.Children.Add(_control);
            // Only later size changes resize the renderer; MoveTo itself sends no initial size.
            newPanel.SizeChanged += new System.Windows.SizeChangedEventHandler(renderingPanel_SizeChanged);

        }

        private void renderingPanel_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            this.OnParentPanelChanged(e.NewSize);
        }

        private void OnParentPanelChanged(System.Windows.Size newSize)
        {
            // The panel size passes through NativeMethods.ConvertDIUToPixel, and the int casts
            // below truncate, so a converted width of 1200.7 is sent as 1200.
            var newRenderSize = new System.Windows.Size(NativeMethods.ConvertDIUToPixel(newSize.Width), NativeMethods.ConvertDIUToPixel(newSize.Height));

            // resize Windows rendering area
            if (_player != null)
                _player.Resize((int)newRenderSize.Width, (int)newRenderSize.Height);
        }

        public void OpenSource(PlayBackSource source)
        {
        }

        /// <summary>
        /// Clears the seek flag, then pauses and flushes, in that order.
        /// </summary>
        public void Pause()
        {
            _isRunningSeek = false;
            if (_player != null && _err == MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED)
            {
                _player.Pause();
                _player.Flush();
            }
        }

        public void Play()
        {
            _isRunningSeek = false;
            if (_player != null && _err == MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED)
            {
                _player.Play();
            }
        }

        /// <summary>
        /// Flushes only. SetVosPlayResolution calls this after changing the resolution.
        /// </summary>
        public void Refresh()
        {
            if (_player != null && _err == MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED)
            {
                _player.Flush();
            }
        }

        /// <summary>
        /// The position goes straight to the engine. _currentPosition changes only when the next
        /// frame is presented.
        /// </summary>
        public void Seek(long position, bool isOptimize = true)
        {
            if (_player != null && _err == MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED)
            {
                _player.Seek(position);
            }
        }

        public void Stop()
        {
            if (_player != null && _err == MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED)
            {
                _player.Stop();
            }
        }
        /// <summary>
        /// stop motion tracking
        /// </summary>
        public void StopMotionTracking()
        {
            // The tracking calls below depend only on _player and not on _err.
            if (_player != null)
                _player.StopMotionTracking();
        }
        /// <summary>
        /// start file tracking
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="trackerType"></param>
        public void StartTracking(long pos, MFEditing.TrackerType trackerType)
        {
            if (_player != null)
                _player.StartMotionTracking(pos, trackerType);
        }
        /// <summary>
        /// set VOS tracker event callback
        /// </summary>
        /// <param name="vosTrackerEvent"></param>
        public void SetVosTrackerEvent(MFEditing.IVosTrackerEvent vosTrackerEvent)
        {
            if (_player != null)
                _player.SetVosTrackerEvent(vosTrackerEvent);
        }
        /// <summary>
        /// start VOS tracking(VOS file, VOS clip, VOS multi-object tracking)
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="vosTrackerType"></param>
        /// <param name="oneStep"></param>
        /// <param name="gpuInput"></param>
        public void StartVosTracking(long pos, MFEditing.VosTrackerType vosTrackerType, bool oneStep, bool gpuInput)
        {
            if (_player != null)
                _player.StartVosTracking(pos, vosTrackerType, oneStep, gpuInput);
        }

        /// <summary>
        /// stop VOS tracking
        /// </summary>
        public void StopVosTracking()
        {
            if (_player != null)
                _player.StopVosTracking();
        }
        /// <summary>
        /// get vos mask
        /// </summary>
        /// <param name="maskInfo">struct that describe vos mask that to be generate</param>
        public MFEditing.ImageData GetVosMask(MFEditing.MaskInfo maskInfo)
        {
            // Returns a newly constructed ImageData when the player is null or the engine call
            // throws. The exception is traced, not rethrown.
            try
            {
                if (_player != null)
                    return _player.GetVosMask(maskInfo);
            }
            catch (Exception e)
            {
                NVTrace.ExceptionOutput(e);
            }

            return new MFEditing.ImageData();
        }
        /// <summary>
        /// Enable/Disable hardware acceleration
        /// </summary>
        /// <param name="enable"></param>
        public void EnableHWA(bool enable)
        {
            if (_player != null && _err == MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED)
            {
                NVTrace.TraceOutput("ChangeDecodingMode: " + enable.ToString());
                _player.ChangeDecodingMode(enable);
            }
        }
        /// <summary>
        /// whether the player support hwa
        /// </summary>
        /// <returns>
        /// supported return true, not support return false
        /// </returns>

        public bool SupportHWA(string videoPath)
        {
            // A separate detector object is created for each call instead of using _detector. The
            // result is false when the player is absent or the extension check failed.
            if (_player != null && _err == MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED)
            {
                var detect = new MFCodecDetectClass();
                return detect.HardwareDecodeCheck(videoPath);
            }
            return false;
        }

        public bool SupportSW(string videoPath)
        {
            if (_player != null && _err == MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED)
            {
                var detect = new MFCodecDetectClass();
                return detect.SoftwareDecodeCheck(videoPath);
            }
            return false;
        }

        /// <summary>
        /// whether dx11 is supported
        /// </summary>
        /// <returns> true: if dx11 is supported, false if not</returns>
        public bool SupportDX11()
        {
            // The result starts as succeeded, so it is true when the player or detector is null.
            // The check runs with a null path, and only MFEDITING_ERR_OSVERSIONNOTSUPPORTED yields
            // false; any other error code counts as supported.
            MFEditing.MFEditingErrorCode ret = MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED;
            if (_player != null && _detector != null)
            {
                ret = _detector.VideoExtensionCheck(null);
            }
            return ret != MFEditingErrorCode.MFEDITING_ERR_OSVERSIONNOTSUPPORTED;
        }

        /// <summary>
        /// Set the player mode tracking/preview/segment
        /// </summary>
        /// <param name="playerMode"></param>
        public void SetVOSPlayerMode(MFEditing.PlayerMode playerMode)
        {
            if (_player != null)
            {
                // Outside Segment tracking the mode is left unchanged.
                if (this._trackingMethod != TrackingMethod.Segment)
                    return;

                this._player.SetPlayerMode(playerMode);
            }
        }

        /// <summary>
        /// 设置segment库中播放视频分辨率
        /// </summary>
        /// <param name="playRes"></param>
        public void SetVosPlayResolution(MFEditing.VosPlayResolution playRes)
        {
            if (_player != null)
            {
                if (this._trackingMethod != TrackingMethod.Segment)
                    return;

                _player.SetVosPlayResolution(playRes);
                // Refresh flushes only while _err is succeeded.
                this.Refresh();
            }
        }
    }
}
