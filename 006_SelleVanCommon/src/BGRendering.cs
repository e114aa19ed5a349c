/*
 * Drives a background render engine reached through INeBackgroundRendering, with setup, starting,
 * polling and stopping carried out on the dispatcher that owns this object. Start writes the
 * configured codec, folders, size limit, resolution, sensitivity and mode into the engine,
 * changing only the values that differ. It then arms a DispatcherTimer whose first tick, 2000 ms
 * later, calls the engine's Start and switches the timer to the configured refresh period. Later
 * ticks sum progress over the engine's segments and raise StateChanged until progress reaches 100.
 * Region updates from any thread are queued under a lock, then merged on the dispatcher into one
 * RedoRegion span. Stop and Dispose cancel a pending restart, stop the timer and release the
 * engine.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.IO;
using System.Collections.Generic;
using NEE;
using SelleVan.Common;
using Ellemex.License;

namespace SelleVan.Common
{
    /// <summary>
    /// Drives one engine at a time. _needReStart tells the timer's one-shot delayed start apart
    /// from its periodic progress polling.
    /// </summary>
    public class BGRendering : DispatcherObject, IDisposable
    {
        /// <summary>
        /// Set by Start. StopInternal clears it only when it is a COM object, so a managed
        /// implementation stays referenced after Stop.
        /// </summary>
        private INeBackgroundRendering _neRender;
        /// <summary>
        /// Delay in milliseconds before the engine's Start is attempted, both after configuration
        /// and after a failed start.
        /// </summary>
        private const int reStartPeriod = 2000;
        private System.Windows.Threading.DispatcherTimer _timer;
        /// <summary>
        /// True while the next tick should call StartInternal instead of polling progress. The tick
        /// itself clears it, and so does Stop.
        /// </summary>
        private bool _needReStart = false;

        /// <summary>
        /// Carries Started, Running, Completed or Stopped with a percentage. Stopped always carries
        /// 0.
        /// </summary>
        public event EventHandler<BGRenderingkEventArgs> StateChanged;

        /// <summary>
        /// Clamps the shared configuration in place, so the corrected values persist for every
        /// other reader. RefreshPeriod below 200 becomes 200, and Sensitivity is forced into
        /// 6500..51000, so 3000 becomes 6500 and 60000 becomes 51000.
        /// </summary>
        public BGRendering()
        {
            try
            {
                if (AppSolution.Configuration.BGRendering.RefreshPeriod < 200)
                    AppSolution.Configuration.BGRendering.RefreshPeriod = 200;

                if (AppSolution.Configuration.BGRendering.Sensitivity < 6500)
                    AppSolution.Configuration.BGRendering.Sensitivity = 6500;
                if (AppSolution.Configuration.BGRendering.Sensitivity > 51000)
                    AppSolution.Configuration.BGRendering.Sensitivity = 51000;

                // The timer binds to the constructing thread's dispatcher, which is also this
                // object's Dispatcher, so Tick runs on the same thread as the dispatched methods.
                _timer = new System.Windows.Threading.DispatcherTimer();
                _timer.Tick += Timer_Tick;

                // A failure here is traced and swallowed. If it comes from creating the folder,
                // the timer has already been wired.
                Directory.CreateDirectory(AppSolution.Configuration.BGRendering.MainFolder);
            }
            catch (Exception e)
            {
                NVTrace.ErrorOutput("Can not create BGRendering directory: {0}", AppSolution.Configuration.BGRendering.MainFolder);
                NVTrace.ExceptionOutput(e);
            }
        }

        /// <summary>
        /// Queues Start on the object's dispatcher and returns at once. Exceptions thrown by Start
        /// surface on that dispatcher, not to this caller.
        /// </summary>
        public void StartAsync(INeBackgroundRendering neRender, string subFolder, VMDResolution resolution)
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    Start(neRender, subFolder, resolution);
                }));
        }

        /// <summary>
        /// The body rejects a null engine with ArgumentNullException. It throws the same exception
        /// when it is not running on this object's dispatcher.
        /// </summary>
        public void Start(INeBackgroundRendering neRender, string subFolder, VMDResolution resolution)
        {
            this.Dispatcher.TryInvoke(new Action(
                () =>
                {
                    if (neRender == null ||
                        this.Dispatcher != Dispatcher.CurrentDispatcher)
                    {
                        throw new ArgumentNullException("neRender");
                    }

                    // Stopping first tears down any previous engine and timer, and raises Stopped,
                    // so only the new engine is driven afterwards.
                    Stop();
                    _neRender = neRender;

                    // When rendering is disabled, unlicensed, or the mode is Never, the new engine
                    // is kept but nothing is configured or started.
                    if (!CanDoRender() || !CheckNeedRender())
                    {
                        return;
                    }

                    try
                    {
                        // Each property is written only when it differs from the engine's current
                        // value, so a repeated Start with unchanged settings makes no setter
                        // calls.
                        NBR_CODEC neCodecType = ConvertToNeCodec(AppSolution.Configuration.BGRendering.Codec);
                        if (_neRender.Codec != neCodecType)
                        {
                            _neRender.Codec = neCodecType;
                        }

                        if (_neRender.MainFolder != AppSolution.Configuration.BGRendering.MainFolder)
                        {
                            _neRender.MainFolder = AppSolution.Configuration.BGRendering.MainFolder;
                        }

                        if (_neRender.SubFolder != subFolder)
                        {
                            _neRender.SubFolder = subFolder;
                        }

                        if (_neRender.LimitMegas != AppSolution.Configuration.BGRendering.MaxRenderedSize)
                            _neRender.LimitMegas = AppSolution.Configuration.BGRendering.MaxRenderedSize;

                        if (_neRender.Resolution.cx != resolution.Width || _neRender.Resolution.cy != resolution.Height)
                        {
                            tagSIZE size = new tagSIZE();
                            size.cx = resolution.Width;
                            size.cy = resolution.Height;
                            _neRender.Resolution = size;
                        }

                        if (_neRender.Sensitivity != AppSolution.Configuration.BGRendering.Sensitivity)
                        {
                            _neRender.Sensitivity = AppSolution.Configuration.BGRendering.Sensitivity;
                        }

                        NBR_MODE neMode = ConvertToNeMode(AppSolution.Configuration.BGRendering.Mode);
                        if (_neRender.Mode != neMode)
                        {
                            _neRender.Mode = neMode;
                        }
                        // The engine is not started here. The first tick, reStartPeriod ms later,
                        // performs StartInternal.
                        _needReStart = true;
                        _timer.Interval = new TimeSpan(0, 0, 0, 0, reStartPeriod);
                        _timer.Start();
                    }
                    catch (COMException ex)
                    {
                        // A COM failure during configuration is logged and swallowed, and the
                        // timer is left unarmed. Any other exception is logged and rethrown to the
                        // caller of Start.
                        NVTrace.ExceptionOutput(ex);
                    }
                    catch (Exception ex)
                    {
                        NVTrace.ExceptionOutput(ex);
                        throw;
                    }
                }));
        }

        public void StopAsync()
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    Stop();
                }));
        }

        public void Stop()
        {
            this.Dispatcher.TryInvoke(new Action(
                () =>
                {
                    _needReStart = false;
                    StopInternal();
                }));
        }

        /// <summary>
        /// Each tick either performs the pending start or polls progress. For example, ticks may
        /// report Running 40, then Running 75; at 100 both Running 100 and Completed 100 are raised
        /// and the timer stops until UpdateRegion restarts it.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (_needReStart)
            {
                _needReStart = false;
                StartInternal();
            }
            else
            {
                int progress = GetProgress();
                NotifyStateChanged(BGRenderingState.Running, progress);

                //If rendering is completed
                if (progress == 100)
                {
                    NotifyStateChanged(BGRenderingState.Completed, progress);
                    _timer.Stop();
                }
            }
        }

        /// <summary>
        /// Starts the engine at 0 and reports Started. It then sets the interval to the configured
        /// refresh period, so the following ticks poll progress.
        /// </summary>
        private void StartInternal()
        {
            try
            {
                _neRender.Start(0);
                NotifyStateChanged(BGRenderingState.Started, GetProgress());

                _timer.Interval = new TimeSpan(0, 0, 0, 0, (int)AppSolution.Configuration.BGRendering.RefreshPeriod);
                _timer.Start();
            }
            catch (COMException ex)
            {
                // The two codes that have trace messages are only logged. The timer keeps its 2000
                // ms interval, and its next ticks poll progress instead of retrying. Any other COM
                // error re-arms the delayed restart, so the start is retried until it succeeds or
                // Stop is called.
                if (ex.ErrorCode == unchecked((int)0x80040210))
                {
                    NVTrace.TraceOutput("One or more buffers are still active in render.");
                }
                else if (ex.ErrorCode == unchecked((int)0x80040217))
                {
                    NVTrace.TraceOutput("No combination of filters could be found to connect the two filters.");
                }
                else
                {
                    _needReStart = true;
                    _timer.Interval = new TimeSpan(0, 0, 0, 0, reStartPeriod);
                    _timer.Start();
                }
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Stops polling, then stops and drops a COM engine, and reports Stopped with 0. Exceptions
        /// are traced rather than propagated. GetProgress also calls it when the segment enumerator
        /// cannot be read.
        /// </summary>
        private void StopInternal()
        {
            try
            {
                _timer.Stop();
                if (_neRender != null && Marshal.IsComObject(_neRender))
                {
                    _neRender.Stop();
                    _neRender = null;
                }

                NotifyStateChanged(BGRenderingState.Stopped, 0);
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        /// <summary>
        /// Progress is the rendered share of time across all segments: pos sums RenderingPosition -
        /// StartTime and total sums EndTime - StartTime. Example: segments 0..100 at position 50
        /// and 100..300 at position 100 give pos 50 and total 300, so the result is 16. If no
        /// segment is in a non-idle state, the result is 100 whatever the positions. With no engine
        /// the result is also 100.
        /// </summary>
        private int GetProgress()
        {
            if (_neRender != null)
            {
                bool isRendering = false;
                long total = 0;
                long pos = 0;

                NEE.INeBREnumSegments segments = null;
                try
                {
                    segments = _neRender.EnumSegments;
                    if (segments == null)
                        return 0;

                    segments.Reset();
                }
                catch
                {
                    // Failing to get or reset the enumerator stops rendering entirely and returns
                    // 0. The calling tick then still raises Running with 0 after Stopped.
                    StopInternal();
                    return 0;
                }

                while (segments.MoveNext())
                {
                    NEE.INeBRSegment segment = segments.Current;
                    if (segment == null)
                        continue;

                    if (segment.RenderingState != NBR_STATE.NBR_IDLE)
                        isRendering = true;
                    total += (segment.EndTime - segment.StartTime);
                    pos += (segment.RenderingPosition - segment.StartTime);
                    // Each segment, and afterwards the enumerator, is released as soon as it has
                    // been read, so the COM references are not left for the garbage collector.
                    if (Marshal.IsComObject(segment)) Marshal.ReleaseComObject(segment);
                }
                if (Marshal.IsComObject(segments)) Marshal.ReleaseComObject(segments);
                //If the render not rendering, then is complete
                if (!isRendering)
                {
                    return 100;
                }
                else
                {
                    return (int)((pos * 100) / total);
                }
            }
            return 100;
        }

        /// <summary>
        /// Can be called from any thread. The span [start, start+duration] is queued under the list
        /// lock, and a merge is posted to the dispatcher. Example: calls with (10,5) and (30,10)
        /// before the merge runs queue [10,15] and [30,40], and a single RedoRegion covers 10..40.
        /// </summary>
        public void UpdateRegion(long start, long duration)
        {
            if (!CanDoRender())
                return;

            lock (updateRegionInfo)
            {
                updateRegionInfo.Add(new long[] { start, start + duration });
            }
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    UpdateRegionInternal();
                }));
        }

        /// <summary>
        /// Pending [start, stop] pairs from UpdateRegion. They are added on any thread and drained
        /// on the dispatcher, always under this list's lock.
        /// </summary>
        List<long[]> updateRegionInfo = new List<long[]>();
        /// <summary>
        /// Drains the whole queue in one pass. Merges posted by later calls may then find it empty,
        /// and because hasInfo stays false they do nothing.
        /// </summary>
        private void UpdateRegionInternal()
        {
            if (!CanDoRender())
                return;

            bool hasInfo = false;
            long minStart = long.MaxValue;
            long maxStop = long.MinValue;
            lock (updateRegionInfo)
            {
                if (updateRegionInfo.Count > 0)
                {
                    foreach (long[] info in updateRegionInfo)
                    {
                        if (info[0] < minStart)
                            minStart = info[0];
                        if (info[1] > maxStop)
                            maxStop = info[1];
                    }
                    updateRegionInfo.Clear();
                    hasInfo = true;
                }
            }

            if (hasInfo)
            {
                long start = minStart;
                long stop = maxStop;
                try
                {
                    _neRender.RedoRegion(start, stop);
                    // After a redo, a stopped timer, for example one stopped after Completed, is
                    // restarted with its last interval, unless a pending restart already owns the
                    // timer.
                    if (!_needReStart && !_timer.IsEnabled)
                        _timer.Start();
                }
                catch (Exception ex)
                {
                    NVTrace.ExceptionOutput(ex);
                }
            }
        }

        /// <summary>
        /// Any value other than DV and Mpeg2 maps to the DV codec.
        /// </summary>
        private static NBR_CODEC ConvertToNeCodec(BGRenderingCodec codec)
        {
            NBR_CODEC neCodecType = NBR_CODEC.NBR_CODEC_DV;
            switch (codec)
            {
                case BGRenderingCodec.DV:
                    neCodecType = NBR_CODEC.NBR_CODEC_DV;
                    break;
                case BGRenderingCodec.Mpeg2:
                    neCodecType = NBR_CODEC.NBR_CODEC_MPEG2;
                    break;
            }
            return neCodecType;
        }

        /// <summary>
        /// Any value other than the three listed maps to the idle mode.
        /// </summary>
        private static NBR_MODE ConvertToNeMode(BGRenderingMode mode)
        {
            NBR_MODE neMode = NBR_MODE.NBR_MODE_IDLE;
            switch (mode)
            {
                case BGRenderingMode.Idle:
                    neMode = NBR_MODE.NBR_MODE_IDLE;
                    break;
                case BGRenderingMode.Always:
                    neMode = NBR_MODE.NBR_MODE_ALWAYS;
                    break;
                case BGRenderingMode.Never:
                    neMode = NBR_MODE.NBR_MODE_NEVER;
                    break;
            }
            return neMode;
        }

        /// <summary>
        /// Requires both the configuration switch and a positive license limitation value. Start,
        /// UpdateRegion and the merge check it on every call.
        /// </summary>
        private bool CanDoRender()
        {
            return AppSolution.Configuration.BGRendering.IsEnabled &&
                LicenseHelper.GetLimitationValue(
                    LicenseLimitationId.E_LIMITATION_ENABLE_BACKGROUND_RENDERING, true, true) > 0;
        }

        /// <summary>
        /// Only the Never mode suppresses a start; Idle and Always both proceed.
        /// </summary>
        private bool CheckNeedRender()
        {
            if (AppSolution.Configuration.BGRendering.Mode == BGRenderingMode.Never)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handlers run synchronously on the thread that raises the event.
        /// </summary>
        private void NotifyStateChanged(BGRenderingState state, int progress)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, new BGRenderingkEventArgs(state, progress));
            }
        }

        /// <summary>
        /// Only stops rendering. StateChanged subscribers and the timer's Tick handler stay
        /// attached.
        /// </summary>
        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Builds the instance through DispatcherHelper on a dispatcher that
        /// DispatcherHelper.CreateDispatcher creates. That dispatcher becomes the one every Start,
        /// Stop and merge call is marshalled to.
        /// </summary>
        public static BGRendering CreateBGRendering()
        {
            return DispatcherHelper.CreateDispatcherObject<BGRendering>(
                DispatcherHelper.CreateDispatcher("NVBGRenderDispather"));
        }
    }

    /// <summary>
    /// Carries the state and the percentage from GetProgress: 0 to 100 while polling, and 0 for
    /// Stopped.
    /// </summary>
    public class BGRenderingkEventArgs : EventArgs
    {
        public BGRenderingkEventArgs(BGRenderingState state, int progress)
        {
            this.State = state;
            this.Progress = progress;
        }

        public BGRenderingState State
        {
            get;
            set;
        }

        public int Progress
        {
            get;
            set;
        }
    }
}
