/*
 * Builds and drives DirectShow filter graphs for playback and editing preview, and exposes
 * transport control, seeking and audio settings through a WPF DispatcherObject. A graph is created
 * by CreateNeFileSrcXFilter or CreateEditingEngineFilter, and it must exist before the Connect*
 * helpers and SetupFilterGraph can do anything. Each helper takes a filter's first video or audio
 * output pin and connects a converter, sample grabber or renderer to it; several of them record
 * frame size, aspect ratio and frame duration in the shared _presentHelper. Decoded frames come
 * back through grabber callbacks or the VMR9 custom allocator and reach listeners as ImageUpdated
 * events. Graph events arrive as a message on a hidden window, and seeks can be coalesced so that
 * only the latest queued request runs once a frame has been presented.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using NEE;
using NevEdit;
using SelleVan.Common.Interop;
using Color = System.Windows.Media.Color;
using Size = System.Windows.Size;

namespace SelleVan.Common
{
    internal class DirectShowBuilder : DispatcherObject, IDisposable, INeSampleGrabberCB, ISampleGrabberCB
    {
        #region fields
        /// <summary>
        /// Filter names passed to IFilterGraph.AddFilter. VIDEORENDERNAME is also the key that
        /// UpdateHWndPosition, RepaintVideo and DisplayModeChanged use with FindFilterByName to get
        /// the renderer back, so every video renderer helper registers under it.
        /// </summary>
        internal static string AUDIORENDERNAME = "Editing Audio Render";
        internal static string VIDEORENDERNAME = "Editing Video Render";
        internal static string NEESOURCEFILTERNAME = "Editing NEE Source Filter";
        internal static string NECOLORCONVERTFILTERNAME = "Editing NeColorConvert Filter";
        internal static string NERESIZEFILTERNAME = "Editing NEResize Filter";
        internal static string NEDEINTERLACEFILTER = "Editing NeDeinterlace Filter";
        internal static string NEMEDIASOURCEFILTERNAME = "Editing NeMediaSource Filter";
        internal static string NEFILESOURCEFILTERNAME = "Edting NeFileSource Filter";
        internal static string GRABBERFILTERNAME = "Edting GRABBER Filter";

        /// <summary>
        /// Window message id that SetupFilterGraph gives IMediaEventEx.SetNotifyWindow; WndProcHook
        /// reacts only to this id.
        /// </summary>
        private const int WM_GRAPH_NOTIFY = 1037;
        /// <summary>
        /// DirectShow reference time runs in 100 ns units, so one second is 10,000,000 units.
        /// </summary>
        protected const long DSHOW_ONE_SECOND_UNIT = 10000000L;
        /// <summary>
        /// IBasicAudio volume is an attenuation from -10000 (silence) up to 0 (full volume). The
        /// Volume property maps this range linearly onto 0..1.
        /// </summary>
        private const int DSHOW_VOLUME_SILENCE = -10000;
        private const int DSHOW_VOLUME_MAX = 0;
        /// <summary>
        /// IBasicAudio balance runs from -10000 to 10000. The Balance property divides by this
        /// value to get -1..1.
        /// </summary>
        private const int DSHOW_BALACE_MAX_ABS = 10000;

        /// <summary>
        /// Cookie passed to IVMRSurfaceAllocatorNotify9.AdviseSurfaceAllocator along with the
        /// custom allocator in ConnectVMR9CusAllc.
        /// </summary>
        private readonly nint _userId = new IntPtr(unchecked((int)0xDEADBEEF));
        public nint HWndVideo = IntPtr.Zero;

        /// <summary>
        /// Major type and subtype that ConnectGrabberFilter sets on the sample grabber, so that it
        /// accepts only this video format.
        /// </summary>
        private static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
        private static readonly Guid RGB32 = new Guid("e436eb7e-524f-11ce-9f53-0020af0ba770");

        /// <summary>
        /// Holds the four arguments of IMediaSeeking.SetPositions, so that a seek request can be
        /// queued on _pendingSeeks and replayed later by SetPosition.
        /// </summary>
        protected class SeekItem
        {
            public long Current { get; set; }
            public AMSeekingSeekingFlags CurrentFlags { get; set; }
            public long Stop { get; set; }
            public AMSeekingSeekingFlags StopFlags { get; set; }
            public SeekItem(long current, AMSeekingSeekingFlags currFlags, long stop, AMSeekingSeekingFlags stopFlags)
            {
                Current = current;
                CurrentFlags = currFlags;
                Stop = stop;
                StopFlags = stopFlags;
            }
        }

        #region win32 api
        /// <summary>
        /// Single channel for every playback notification: open, close, end, failure, state,
        /// position, image and memory events. It is raised from the Notify* methods.
        /// </summary>
        public event EventHandler<PlaybackEventArgs> MediaEventHappened;

        /// <summary>
        /// Allocator registered by ConnectVMR9CusAllc. RegisterCustomAllocator and
        /// FreeCustomAllocator own its OnPresentImage subscription and its disposal.
        /// </summary>
        private VMR9CustomAllocator _customAllocator = null;

        /// <summary>
        /// Set only by Dispose(true), so any later Dispose call returns without freeing resources a
        /// second time.
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// Hidden window that receives graph notifications and whose handle is given to the VMR9
        /// allocator. It is created lazily by InitHwnd and destroyed in FreeResources.
        /// </summary>
        protected HiddenWindow _hwnd = null;
        /// <summary>
        /// Lazily assigned per-instance id. It is sent as the lParam of graph notifications so the
        /// shared window hook can tell this graph's messages apart.
        /// </summary>
        private int? _graphInstanceId;

        /// <summary>
        /// True after a SetPosition call succeeds and until SeekLastPending or ClearPendingSeeks
        /// resets it. While it is set, optimized seeks are queued instead of being run.
        /// </summary>
        private bool _pendingSeeking = false;
        /// <summary>
        /// Queued seek requests. Only the top (most recent) entry is ever run; the rest are
        /// cleared.
        /// </summary>
        private Stack<SeekItem> _pendingSeeks = new Stack<SeekItem>(64);

        /// <summary>
        /// Environment.TickCount in milliseconds at the last successful seek or queued request. It
        /// lets SetPositionAsync stop queuing after 10 s without a presented frame.
        /// </summary>
        private long _lastPendingTickCount = 0;

        /// <summary>
        /// The graph is shared by every helper and is null until a Create* method builds it. It is
        /// cast to IGraphBuilder, IMediaControl, IMediaSeeking, IBasicAudio and IMediaEvent(Ex) as
        /// each operation needs.
        /// </summary>
        protected IFilterGraph _graph = null;
        /// <summary>
        /// Pins of the editing engine source. They are set by CreateEditingEngineFilter and
        /// released by ResetLocalGraphResources.
        /// </summary>
        protected INeEditingEngineVideoPin _neeVideoPin = null;
        protected INeEditingEnginePin _neeAudioPin = null;
        protected IBaseFilter _sourceFilter = null;

        /// <summary>
        /// Process-wide memory control object, created on first access through NeMemeoryControl and
        /// shared by all instances.
        /// </summary>
        static INeMemoryControl _neMemeoryControl = null;

        /// <summary>
        /// Fills the DsRect with the window's screen rectangle. ConnectVMRHwnd uses it only for the
        /// window's width and height.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern bool GetWindowRect(nint hwnd, [Out] DsRect rect);
#endregion

        #endregion

        #region ctor/dtor
        public DirectShowBuilder()
        {
        }

        /// <summary>
        /// The finalizer does not free anything directly. It only queues Dispose(true) on the
        /// object's dispatcher through Dispose().
        /// </summary>
        ~DirectShowBuilder()
        {
            Dispose();
        }

        #endregion

        #region IDisposable Members
        /// <summary>
        /// Queues the real cleanup on the dispatcher thread that owns this object, so the COM
        /// objects and the hidden window are released on that thread. GC.SuppressFinalize runs in
        /// the same queued action, after FreeResources.
        /// </summary>
        public virtual void Dispose()
        {
            Dispatcher.BeginInvoke(new Action(() => { Dispose(true); GC.SuppressFinalize(this); }), null);
        }

        /// <summary>
        /// Releases resources only on the disposing path and only once; a call with disposing false
        /// does nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                FreeResources();

                _disposed = true;
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns null unless the editing engine source and its video pin both exist. It is also
        /// null when the pin does not implement INeBackgroundRendering.
        /// </summary>
        public INeBackgroundRendering NeBRendering
        {
            get
            {
                return _sourceFilter == null || _neeVideoPin == null ? null : _neeVideoPin as INeBackgroundRendering;
            }
        }
        /// <summary>
        /// The value comes from _presentHelper.Duration, in 100 ns units, as stored by
        /// SetMediaSeekingInterface; it is read on the dispatcher thread.
        /// </summary>
        public virtual long Duration
        {
            get
            {
                return (long)Dispatcher.TryInvoke(new GetProperty(() =>
                {
                    return _presentHelper.Duration;
                }));
            }
        }
        /// <summary>
        /// Queries the graph's current position on the dispatcher thread, in the media-time format
        /// SetMediaSeekingInterface selected. With no graph it reports 0.
        /// </summary>
        public virtual long Position
        {
            get
            {
                return (long)Dispatcher.TryInvoke(new GetProperty(() =>
                {
                    long position = 0;
                    if (_graph != null)
                    {
                        (_graph as IMediaSeeking).GetCurrentPosition(out position);
                    }
                    return position;
                }));
            }
        }

        /// <summary>
        /// Counter shared by all instances. Interlocked.Increment gives each instance a distinct id
        /// starting at 1, even when several are created on different threads.
        /// </summary>
        private static int GRAPH_INSTANCES = 0;
        /// <summary>
        /// The id is fixed on first read and stays the same for the object's lifetime, so
        /// SetupFilterGraph and FreeResources pass the same value to SetNotifyWindow.
        /// </summary>
        protected virtual int GraphInstanceId
        {
            get
            {
                if (_graphInstanceId.HasValue)
                {
                    return _graphInstanceId.Value;
                }
                _graphInstanceId = Interlocked.Increment(ref GRAPH_INSTANCES);
                return _graphInstanceId.Value;
            }
        }

        /// <summary>
        /// Shared store for duration, frame duration, resolution, aspect ratio and the current
        /// frame bitmap. Connect helpers and SetMediaSeekingInterface write to it, and the
        /// callbacks and properties read from it.
        /// </summary>
        protected PresentHelper _presentHelper = new PresentHelper(1);

        public virtual Size Resolution
        {
            get
            {
                return (Size)Dispatcher.TryInvoke(new GetProperty(() =>
                {
                    return _presentHelper.Resolution;
                }));
            }
        }

        /// <summary>
        /// PixelWidth / PixelHeight
        /// </summary>
        public virtual Size AspectRatio
        {
            // The Size holds the picture aspect numerator and denominator as reported by the
            // connection's VideoInfoHeader2, not a pixel size; for example 16 by 9.
            get
            {
                return (Size)Dispatcher.TryInvoke(new GetProperty(() =>
                {
                    return _presentHelper.AspectRatio;
                }));
            }
        }

        /// <summary>
        /// Maps the IBasicAudio attenuation onto 0..1 by adding 10000 and dividing by 10000. For
        /// example, -2500 becomes 7500 and then 0.75. With no graph the result is 0.
        /// </summary>
        public virtual double Volume
        {
            get
            {
                return (double)Dispatcher.TryInvoke(new GetProperty(() =>
                {
                    if (_graph == null)
                    {
                        return 0d;
                    }
                    int current = 0;
                    (_graph as IBasicAudio).get_Volume(out current);

                    current -= DSHOW_VOLUME_SILENCE;
                    return current / 10000d;
                }));
            }
            // Values at or below 0 are clamped to silence and values at or above 1 to full volume.
            // Values in between are scaled linearly: 0.75 gives (1 - 0.75) * -10000 = -2500, which
            // the getter reads back as 0.75.
            set
            {
                Dispatcher.TryInvoke(new Action(() =>
                {
                    if (_graph == null)
                    {
                        return;
                    }

                    if (value <= 0)
                    {
                        (_graph as IBasicAudio).put_Volume(DSHOW_VOLUME_SILENCE);
                        return;
                    }

                    if (value >= 1)
                    {
                        (_graph as IBasicAudio).put_Volume(DSHOW_VOLUME_MAX);
                        return;
                    }

                    int intValue = (int)((1 - value) * DSHOW_VOLUME_SILENCE);
                    (_graph as IBasicAudio).put_Volume(intValue);
                }));
            }
        }

        /// <summary>
        /// Playback rate from IMediaSeeking, where 1 is normal speed. The getter reports 1 when
        /// there is no graph, and the setter passes the value through unchecked.
        /// </summary>
        public virtual double SpeedRatio
        {
            get
            {
                return (double)(Dispatcher.TryInvoke(new GetProperty(() =>
                {
                    double ratio = 1;
                    if (_graph != null)
                    {
                        (_graph as IMediaSeeking).GetRate(out ratio);
                    }
                    return ratio;
                })));
            }
            set
            {
                Dispatcher.TryInvoke(new Action(() =>
                {
                    if (_graph != null)
                    {
                        (_graph as IMediaSeeking).SetRate(value);
                    }
                }));
            }
        }

        /// <summary>
        /// Maps the IBasicAudio balance of -10000..10000 onto -1..1. For example, 5000 reads as
        /// 0.5; with no graph the getter returns 0.
        /// </summary>
        public virtual double Balance
        {
            get
            {
                return (double)Dispatcher.TryInvoke(new GetProperty(() =>
                {
                    if (_graph == null)
                    {
                        return 0d;
                    }
                    int current = 0;
                    (_graph as IBasicAudio).get_Balance(out current);
                    return current / 10000d;
                }));
            }
            set
            {
                Dispatcher.TryInvoke(new Action(() =>
                {
                    if (_graph == null)
                    {
                        return;
                    }
                    // The inverse scaling: 0.5 becomes 5000 and -1 becomes -10000. The value is
                    // not clamped before the cast.
                    int intValue = (int)(value * DSHOW_BALACE_MAX_ABS);
                    (_graph as IBasicAudio).put_Balance(intValue);
                }));
            }
        }

        /// <summary>
        /// True only when the graph reports the CanSeekAbsolute capability. Other seeking
        /// capabilities alone do not count.
        /// </summary>
        public virtual bool CanSeek
        {
            get
            {
                return (bool)Dispatcher.TryInvoke(new GetProperty(() =>
                {
                    if (_graph != null)
                    {
                        AMSeekingSeekingCapabilities caps;
                        (_graph as IMediaSeeking).GetCapabilities(out caps);
                        // Bit test on the capability flags; any other set bits do not affect the
                        // result.
                        if ((caps & AMSeekingSeekingCapabilities.CanSeekAbsolute) > 0)
                        {
                            return true;
                        }
                    }
                    return false;
                }));
            }
        }

        /// <summary>
        /// Reads the graph state directly on the calling thread with a 2 ms timeout. It reports
        /// Stopped when there is no graph; a state still changing when the timeout ends is returned
        /// as whatever GetState wrote.
        /// </summary>
        internal virtual FilterState FilterState
        {
            get
            {
                var state = FilterState.Stopped;
                if (_graph != null)
                {
                    (_graph as IMediaControl).GetState(2, out state);
                }
                return state;
            }
        }
        #endregion

        #region split source work
        /// <summary>
        /// GetProperty wraps a property getter for Dispatcher.TryInvoke. Its object result is cast
        /// back by each property.
        /// </summary>
        private delegate object GetPlayer();
        protected delegate object GetProperty();
        #endregion

        /// <summary>
        /// Creates the memory control COM object on first use and returns the same instance
        /// afterwards.
        /// </summary>
        static public INeMemoryControl NeMemeoryControl
        {
            get
            {
                if (null == _neMemeoryControl)
                {
                    _neMemeoryControl = new NeMemoryControlCenterClass();
                }
                return _neMemeoryControl;
            }
        }

        /// <summary>
        /// Passes mb to the memory control and returns the remaining size it reports. Any exception
        /// is logged and turns into -1.
        /// </summary>
        static public int SetRemainMemory(int mb)
        {
            try
            {
                INeMemoryControl memoryControl = NeMemeoryControl;
                if (null != memoryControl)
                {
                    int avRemainMem;
                    memoryControl.SetRemainMemorySize(mb, out avRemainMem);
                    return avRemainMem;
                }
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
            return -1;
        }

        /// <summary>
        /// Lets the memory control adapt its threshold to the timeline before an editing graph is
        /// built. Only the error code noted below raises NotifyNotEnoughPhysicalMemory; other COM
        /// errors are ignored, and non-COM exceptions propagate.
        /// </summary>
        protected void AdjustMemoryThresholdByTimeLine(NeTimeline timeline)
        {
            if (null != timeline)
            {
                try
                {
                    if (null != NeMemeoryControl)
                    {
                        NeMemeoryControl.AdjustThresholdByTimeLine(timeline);
                    }
                }
                catch (COMException ex)
                {
                    if (ex.ErrorCode == -1610088443)//NEERR_INFO_SET_LIMITED_MEM
                    {
                        NVTrace.TraceOutput("Not enough physical memory detected.");
                        NotifyNotEnoughPhysicalMemory();
                    }
                }
            }
        }

        #region create filter
        /// <summary>
        /// Creates the file source filter, adds it to the graph (creating the graph if needed),
        /// configures it, and then loads the file. All options must be set before Load. isVideo
        /// selects the video options and a third Load argument of 0; audio uses the custom duration
        /// and -1. Any exception is logged and rethrown.
        /// </summary>
        protected IBaseFilter CreateNeFileSrcXFilter(string file, bool isVideo, double speedRatio, Size outSize, long mediaSetDuration, int audioIndex, bool isInterlacedVideo)
        {
            try
            {
                // A null or empty path is rejected before a graph or filter is created.
                if (string.IsNullOrEmpty(file))
                {
                    throw new ArgumentNullException();
                }

                if (_graph == null)
                {
                    _graph = new FilterGraph() as IGraphBuilder;
                }

                IBaseFilter neSource = new NeFileSrcFilterXClass() as IBaseFilter;
                DsError.ThrowExceptionForHR(_graph.AddFilter(neSource, NEMEDIASOURCEFILTERNAME));

                // Video sources turn on the filter's own video processing and pass the playing
                // rate to it, so speed changes are handled at the source rather than by
                // IMediaSeeking.SetRate.
                if (isVideo)
                {
                    INeVideoFileSrcResizeCtrl resize = neSource as INeVideoFileSrcResizeCtrl;
                    if (resize != null)
                    {
                        resize.EnableVideoProc = true;
                        // Size.Empty and non-positive sizes leave the source's native size in
                        // place. For a 1280x720 request, width and height become 1280 and 720.
                        if (outSize != Size.Empty && outSize.Width > 0 && outSize.Height > 0)
                        {
                            resize.Width = (uint)outSize.Width;
                            resize.Height = (uint)outSize.Height;

                            // The display aspect values take the same width and height as the
                            // output size, so the display aspect equals the output pixel ratio.
                            resize.DisplayARX = (uint)outSize.Width;
                            resize.DisplayARY = (uint)outSize.Height;
                        }
                    }

                    INeVideoFileSrcRateCtrl rateCtrl = neSource as INeVideoFileSrcRateCtrl;
                    if (rateCtrl != null)
                    {
                        rateCtrl.PlayingRate = speedRatio;
                    }
                }
                else
                {
                    // The custom duration is applied only for audio and only when positive; 0 or a
                    // negative value keeps the file's own duration.
                    INeCustomDuration customDuration = neSource as INeCustomDuration;
                    if (customDuration != null && mediaSetDuration > 0)
                    {
                        customDuration.CustomDuration = mediaSetDuration;
                    }
                }

                // Memory limit mode and value are set on every source that supports the interface,
                // whether it is video or audio.
                INeVideoFileSrcMemoryCtrl memoryCtrl = neSource as INeVideoFileSrcMemoryCtrl;
                if (memoryCtrl != null)
                {
                    memoryCtrl.PutMemoryCtrlParam(_MemCtlMode.NeMemoryCtrl_FileRemainSizeLimit, 3200);
                }

                // Hardware decoding is chosen in two steps. The configured hardware index is
                // mapped to a bit (0 to 1, 1 to 2, 2 to 4, anything else to 0). If the bit is not
                // in the supported mask from GetPartHWDecodingOption, the type falls back to 0.
                var decodingCtrl = neSource as INePartHWDecodingTypeCtrl;
                if (decodingCtrl != null)
                {
                    var type = 0;
                    if (AppSolution.Configuration.Editing.IsEnableHardware4Decode)
                    {
                        long type4Support = AMCMethods.GetPartHWDecodingOption();

                        // Example: index 2 gives type 4. With a supported mask of 3, 3 & 4 is 0,
                        // so the type is reset to 0 and decoding stays in software.
                        switch (AppSolution.Configuration.Editing.SelectedDecodeHardwareIndex)
                        {
                            case 0: type = 1;
                                break;
                            case 1: type = 2;
                                break;
                            case 2: type = 4;
                                break;
                        }

                        if ((type4Support & type) == 0)
                        {
                            type = 0;
                        }
                    }

                    decodingCtrl.PartHWDecodingType = type;

                    if (type > 0)
                    {
                        NVTrace.TraceOutput("Set PartHWDecodingType: {0}", type);
                    }
                }

                // Load runs last, after all control interfaces are configured. audioIndex selects
                // the audio stream for both kinds of source.
                var fileSource = neSource as INeFileSourceFilter;
                if (isVideo)
                {
                    fileSource.Load(file, audioIndex, 0);
                }
                else
                {
                    fileSource.Load(file, audioIndex, -1);
                }
                return neSource;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Creates the editing engine's source filter for the timeline and adds it to the graph,
        /// which is created on first use. Its video pin plays group 0 and its audio pin group 1;
        /// the filter and both pins are kept for later updates, seeking and background rendering.
        /// </summary>
        protected IBaseFilter CreateEditingEngineFilter(NeTimeline timeline)
        {
            if (timeline == null)
            {
                throw new ArgumentNullException("timeline");
            }

            if (_graph == null)
            {
                _graph = new FilterGraph() as IGraphBuilder;
            }

            // The memory threshold is adjusted before the engine filter is created, so the engine
            // starts with limits that already match the timeline.
            AdjustMemoryThresholdByTimeLine(timeline);

            IBaseFilter neSource = new NeEditingEngineClass() as IBaseFilter;
            DsError.ThrowExceptionForHR(_graph.AddFilter(neSource, NEESOURCEFILTERNAME));
            _sourceFilter = neSource;

            // The video pin is found by media type. Group 0 is always given to it, but group 1
            // goes to the audio pin only when the timeline has more than one group.
            _neeVideoPin = DsFindPin.ByMediaType(neSource, PinDirection.Output, MediaType.Video) as INeEditingEngineVideoPin;
            if (_neeVideoPin != null)
            {
                _neeVideoPin.UpdateTimelineGroup(timeline.GetGroup(0));
            }

            _neeAudioPin = DsFindPin.ByMediaType(neSource, PinDirection.Output, MediaType.Audio) as INeEditingEnginePin;
            if (_neeAudioPin != null && timeline.GroupsCount > 1)
            {
                _neeAudioPin.UpdateTimelineGroup(timeline.GetGroup(1));
            }

            return neSource;
        }

        /// <summary>
        /// Inserts the video processing filter after the source's video output. It is configured
        /// for RGB32, progressive 1280x720 output with motion-adaptive deinterlacing and a 16:9
        /// aspect. It returns the new filter, so the next Connect* call can chain from it, or null
        /// when there is no video pin.
        /// </summary>
        protected IBaseFilter ConnectVideoProcFilter(IBaseFilter source)//use to yuv2rgb
        {
            try
            {
                if (source == null || _graph == null)
                {
                    return null;
                }

                IPin outputPin = DsFindPin.ByMediaType(source, PinDirection.Output, MediaType.Video);
                if (outputPin != null)
                {
                    IBaseFilter neColorCvrt = (new NeVideoProcFilter()) as IBaseFilter;
                    DsError.ThrowExceptionForHR(_graph.AddFilter(neColorCvrt, NECOLORCONVERTFILTERNAME));

                    INeVideoProc videoProc = (neColorCvrt as INeVideoProc);
                    // SetConfig is called before the input pin is connected, so the format is
                    // fixed before the filter negotiates its connection.
                    INeVideoProc_Config v_config = new INeVideoProc_Config();
                    v_config.colorspace = INeVideoProc_Colorspace.INeVideoProc_Colorspace_RGB32;
                    v_config.framestructure = INeVideoProc_FrameStructure.INeVideoProc_FrameStructure_Progressive;
                    v_config.deinterlacemethod = INeVideoProc_DeinterlaceMethod.INeVideoProc_DeinterlaceMethod_MotionAdaptive;
                    v_config.height = 720;
                    v_config.width = 1280;
                    v_config.par_h = 9;
                    v_config.par_w = 16;

                    DsError.ThrowExceptionForHR(videoProc.SetConfig(ref v_config));

                    IPin grabberInputPin = DsFindPin.ByDirection(neColorCvrt, PinDirection.Input, 0);

                    // The source output connects to the processing filter's first input pin; a
                    // failure HRESULT throws, and the catch logs and rethrows it.
                    DsError.ThrowExceptionForHR((_graph as IGraphBuilder).Connect(outputPin, grabberInputPin));
                    AMMediaType mediaType = new AMMediaType();

                    // Reads the upstream connection format as VideoInfoHeader2 to record aspect
                    // ratio and frame duration. A parse failure is only logged, and the media type
                    // is freed either way.
                    if (outputPin.ConnectionMediaType(mediaType) == 0)
                    {
                        try
                        {
                            var vi = (VideoInfoHeader2)Marshal.PtrToStructure(mediaType.formatPtr, typeof(VideoInfoHeader2));
                            _presentHelper.AspectRatio = new Size(vi.dwPictAspectRatioX, vi.dwPictAspectRatioY);
                            if (vi.AvgTimePerFrame > 0)
                            {
                                _presentHelper.FrameDuration = vi.AvgTimePerFrame;
                            }
                        }
                        catch (Exception ex)
                        {
                            NVTrace.ExceptionOutput(ex);
                        }
                        DsUtils.FreeAMMediaType(mediaType);
                    }

                    // Both pins are released here. The connection inside the graph is not
                    // affected.
                    Marshal.ReleaseComObject(outputPin);
                    Marshal.ReleaseComObject(grabberInputPin);

                    return neColorCvrt;
                }

                return null;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                throw ex;
            }
        }

        //use to convert NV12 into RGB32.
        protected IBaseFilter ConnectColorCvrtFilter(IBaseFilter source)
        {
            // Same flow as ConnectVideoProcFilter, but with the color conversion filter, which is
            // inserted without any configuration. Aspect ratio and frame duration are again taken
            // from the source pin's VideoInfoHeader2.
            try
            {
                if (source == null || _graph == null)
                {
                    return null;
                }

                IPin outputPin = DsFindPin.ByMediaType(source, PinDirection.Output, MediaType.Video);
                if (outputPin != null)
                {
                    IBaseFilter neColorCvrt = (new NeColorConvertFilter()) as IBaseFilter;
                    DsError.ThrowExceptionForHR(_graph.AddFilter(neColorCvrt, NECOLORCONVERTFILTERNAME));
                    IPin grabberInputPin = DsFindPin.ByDirection(neColorCvrt, PinDirection.Input, 0);

                    DsError.ThrowExceptionForHR((_graph as IGraphBuilder).Connect(outputPin, grabberInputPin));
                    AMMediaType mediaType = new AMMediaType();

                    if (outputPin.ConnectionMediaType(mediaType) == 0)
                    {
                        try
                        {
                            var vi = (VideoInfoHeader2)Marshal.PtrToStructure(mediaType.formatPtr, typeof(VideoInfoHeader2));
                            _presentHelper.AspectRatio = new Size(vi.dwPictAspectRatioX, vi.dwPictAspectRatioY);
                            if (vi.AvgTimePerFrame > 0)
                            {
                                _presentHelper.FrameDuration = vi.AvgTimePerFrame;
                            }
                        }
                        catch (Exception ex)
                        {
                            NVTrace.ExceptionOutput(ex);
                        }
                        DsUtils.FreeAMMediaType(mediaType);
                    }

                    Marshal.ReleaseComObject(outputPin);
                    Marshal.ReleaseComObject(grabberInputPin);

                    return neColorCvrt;
                }

                return null;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Inserts the deinterlace filter, enabled and set to interpolation, after the source's
        /// video output. Unlike the converters above, any exception here is logged and returns
        /// null, so a caller chaining from the result gets null and the next Connect* call returns
        /// early.
        /// </summary>
        protected IBaseFilter ConnectDeInterlaceFilter(IBaseFilter source)
        {
            try
            {
                if (source == null || _graph == null)
                {
                    return null;
                }

                IPin outputPin = DsFindPin.ByMediaType(source, PinDirection.Output, MediaType.Video);
                if (outputPin != null)
                {
                    var deintIFilter = (new NeDeinterlaceFilter()) as IBaseFilter;
                    DsError.ThrowExceptionForHR(_graph.AddFilter(deintIFilter, NEDEINTERLACEFILTER));

                    var deinterlaceOption = (deintIFilter as INeDeinterlace);
                    DsError.ThrowExceptionForHR(deinterlaceOption.SetEnabled(true));
                    DsError.ThrowExceptionForHR(deinterlaceOption.SetMethod(NeDeinterlaceMethod.NeDeinterlaceMethod_Interpolate));

                    IPin grabberInputPin = DsFindPin.ByDirection(deintIFilter, PinDirection.Input, 0);

                    DsError.ThrowExceptionForHR((_graph as IGraphBuilder).Connect(outputPin, grabberInputPin));

                    Marshal.ReleaseComObject(outputPin);
                    Marshal.ReleaseComObject(grabberInputPin);

                    return deintIFilter;
                }
                return null;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                return null;
            }
        }

        /// <summary>
        /// Inserts the resize filter. The bilinear, letterboxed target is set only when both the
        /// output size and the aspect ratio are given; with Size.Empty the filter is added
        /// unconfigured. Exceptions are logged and return null.
        /// </summary>
        protected IBaseFilter ConnectResizeFilter(IBaseFilter source, Size outSize, Size aspectRatio)
        {
            try
            {
                if (source == null || _graph == null)
                {
                    return null;
                }

                IPin outputPin = DsFindPin.ByMediaType(source, PinDirection.Output, MediaType.Video);
                if (outputPin != null)
                {
                    IBaseFilter neResize = (new NeResizeFilter()) as IBaseFilter;
                    DsError.ThrowExceptionForHR(_graph.AddFilter(neResize, NERESIZEFILTERNAME));
                    if (outSize != Size.Empty && aspectRatio != Size.Empty)
                    {
                        DsError.ThrowExceptionForHR((neResize as INeResize).SetTarget((int)outSize.Width, (int)outSize.Height, (int)aspectRatio.Width, (int)aspectRatio.Height, NeResizeMethod.NeResizeMethod_SimpleBilinear, NeFramePlacement.NeFramePlacement_Letterbox));
                    }

                    IPin grabberInputPin = DsFindPin.ByDirection(neResize, PinDirection.Input, 0);

                    DsError.ThrowExceptionForHR((_graph as IGraphBuilder).Connect(outputPin, grabberInputPin));
                    Marshal.ReleaseComObject(outputPin);
                    Marshal.ReleaseComObject(grabberInputPin);

                    return neResize;
                }
                return null;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                return null;
            }
        }

        /// <summary>
        /// Attaches a sample grabber limited to RGB32 video. Resolution is read from the grabber's
        /// connected VideoInfoHeader, and samples are delivered continuously to
        /// ISampleGrabberCB.BufferCB: callback mode 1, no internal buffering, not one-shot.
        /// </summary>
        protected IBaseFilter ConnectGrabberFilter(IBaseFilter source)
        {
            try
            {
                if (source == null || _graph == null)
                {
                    return null;
                }

                IPin outputPin = DsFindPin.ByMediaType(source, PinDirection.Output, MediaType.Video);
                if (outputPin != null)
                {
                    IBaseFilter grabber = new SampleGrabber() as IBaseFilter;

                    DsError.ThrowExceptionForHR(_graph.AddFilter(grabber, GRABBERFILTERNAME));

                    IPin grabberInputPin = DsFindPin.ByDirection(grabber, PinDirection.Input, 0);

                    AMMediaType mt = new AMMediaType();
                    mt.majorType = Video;
                    mt.subType = RGB32;
                    (grabber as ISampleGrabber).SetMediaType(mt);

                    DsError.ThrowExceptionForHR((_graph as IGraphBuilder).Connect(outputPin, grabberInputPin));

                    // Uses VideoInfoHeader, not VideoInfoHeader2, because that is the format
                    // structure this grabber's RGB32 connection is read with. Only the resolution
                    // is taken from it.
                    if ((grabber as ISampleGrabber).GetConnectedMediaType(mt) == 0)
                    {
                        VideoInfoHeader vi = (VideoInfoHeader)Marshal.PtrToStructure(mt.formatPtr, typeof(VideoInfoHeader));
                        _presentHelper.Resolution = new Size(vi.BmiHeader.Width, vi.BmiHeader.Height);
                    }
                    DsUtils.FreeAMMediaType(mt);

                    (grabber as ISampleGrabber).SetBufferSamples(false);
                    (grabber as ISampleGrabber).SetOneShot(false);
                    (grabber as ISampleGrabber).SetCallback(this, 1);

                    Marshal.ReleaseComObject(outputPin);
                    Marshal.ReleaseComObject(grabberInputPin);

                    return grabber;
                }

                return null;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Connects the editing video renderer and registers this object as its grabber callback in
        /// buffer mode, so frames arrive through INeSampleGrabberCB.BufferCB. It returns true on
        /// success and false when there is no graph, source or video pin.
        /// </summary>
        protected bool ConnectNeVideoRender(IBaseFilter source)
        {
            try
            {
                if (source == null || _graph == null)
                {
                    return false;
                }

                IPin outputPin = DsFindPin.ByMediaType(source, PinDirection.Output, MediaType.Video);
                if (outputPin != null)
                {
                    IBaseFilter render = new NeVideoRenderClass() as IBaseFilter;
                    DsError.ThrowExceptionForHR(_graph.AddFilter(render, VIDEORENDERNAME));

                    IPin renderInputPin = DsFindPin.ByDirection(render, PinDirection.Input, 0);

                    DsError.ThrowExceptionForHR((_graph as IGraphBuilder).Connect(outputPin, renderInputPin));
                    AMMediaType mt = new AMMediaType();
                    if (outputPin.ConnectionMediaType(mt) == 0)
                    {
                        try
                        {
                            // This connection provides aspect ratio, resolution and frame duration
                            // together from one VideoInfoHeader2.
                            var vi = (VideoInfoHeader2)Marshal.PtrToStructure(mt.formatPtr, typeof(VideoInfoHeader2));
                            _presentHelper.AspectRatio = new Size(vi.dwPictAspectRatioX, vi.dwPictAspectRatioY);
                            _presentHelper.Resolution = new Size(vi.bmiHeader.Width, vi.bmiHeader.Height);
                            if (vi.AvgTimePerFrame > 0)
                            {
                                _presentHelper.FrameDuration = vi.AvgTimePerFrame;
                            }
                        }
                        catch (Exception ex)
                        {
                            NVTrace.ExceptionOutput(ex);
                        }
                        DsUtils.FreeAMMediaType(mt);
                    }

                    INeVideoRender neRender = render as INeVideoRender;
                    if (render != null)
                    {
                        neRender.SetGrabberCallback(this, EGrabberMode.EGrabberMode_BufferCB);
                    }

                    Marshal.ReleaseComObject(outputPin);
                    Marshal.ReleaseComObject(renderInputPin);
                    // The graph keeps its own reference to the renderer after AddFilter, so the
                    // local reference is released here.
                    Marshal.ReleaseComObject(render);

                    return true;
                }
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                throw ex;
            }

            return false;
        }

        /// <summary>
        /// Ends a video branch in a null renderer, which consumes frames without displaying them.
        /// It uses the shared video renderer name.
        /// </summary>
        protected bool ConnectNullRenderer(IBaseFilter source)
        {
            try
            {
                if (source == null || _graph == null)
                {
                    return false;
                }

                IPin outputPin = DsFindPin.ByMediaType(source, PinDirection.Output, MediaType.Video);
                if (outputPin != null)
                {
                    IBaseFilter render = new NullRenderer() as IBaseFilter;
                    DsError.ThrowExceptionForHR(_graph.AddFilter(render, VIDEORENDERNAME));

                    IPin renderInputPin = DsFindPin.ByDirection(render, PinDirection.Input, 0);

                    DsError.ThrowExceptionForHR((_graph as IGraphBuilder).Connect(outputPin, renderInputPin));

                    Marshal.ReleaseComObject(outputPin);
                    Marshal.ReleaseComObject(renderInputPin);
                    Marshal.ReleaseComObject(render);

                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Connects an audio renderer to the source's first audio output. It prefers the editing
        /// audio renderer and falls back to the standard one if creating the former throws a
        /// COMException. All failures become false instead of exceptions.
        /// </summary>
        protected bool ConnectAudioRenderer(IBaseFilter source)
        {
            try
            {
                if (source == null || _graph == null)
                {
                    return false;
                }

                IPin outputPin = DsFindPin.ByMediaType(source, PinDirection.Output, MediaType.Audio);
                if (outputPin != null)
                {
                    IBaseFilter render = null;
                    try
                    {
                        render = new NeAudioRender() as IBaseFilter;
                    }
                    catch (COMException)
                    {
                    }
                    if (render == null)
                    {
                        render = new AudioRender() as IBaseFilter;
                    }

                    DsError.ThrowExceptionForHR(_graph.AddFilter(render, AUDIORENDERNAME));
                    IPin renderInputPin = DsFindPin.ByDirection(render, PinDirection.Input, 0);

                    // Any nonzero Connect result removes the renderer from the graph before the
                    // HRESULT is checked. A failure code then throws, and the catch below returns
                    // false.
                    int connectRet = (_graph as IGraphBuilder).Connect(outputPin, renderInputPin);
                    if (connectRet != 0)
                    {
                        _graph.RemoveFilter(render);
                    }
                    DsError.ThrowExceptionForHR(connectRet);

                    Marshal.ReleaseComObject(outputPin);
                    Marshal.ReleaseComObject(renderInputPin);
                    Marshal.ReleaseComObject(render);

                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Connects a VMR9 in renderless mode with this object's custom allocator, which draws
        /// through the hidden window's handle. The rendering mode, stream count and allocator are
        /// all set before the renderer is added and connected, as VMR9 requires before its pins
        /// connect. Errors are logged and rethrown.
        /// </summary>
        protected bool ConnectVMR9CusAllc(IBaseFilter source)
        {
            try
            {
                if (source == null || _graph == null)
                {
                    return false;
                }

                IPin outputPin = DsFindPin.ByMediaType(source, PinDirection.Output, MediaType.Video);
                if (outputPin != null)
                {
                    IBaseFilter render = new VideoMixingRenderer9() as IBaseFilter;
                    IVMRFilterConfig9 filterConfig = render as IVMRFilterConfig9;

                    if (!(render is IVMRFilterConfig9))
                    {
                        throw new Exception("Could not query filter configuration.");
                    }
                    DsError.ThrowExceptionForHR(filterConfig.SetRenderingMode(VMR9Mode.Renderless));

                    // One stream is set here; every call to this method creates a new VMR9 with
                    // this same configuration.
                    DsError.ThrowExceptionForHR(filterConfig.SetNumberOfStreams(1));

                    IVMRSurfaceAllocatorNotify9 vmrSurfAllocNotify = render as IVMRSurfaceAllocatorNotify9;

                    if (vmrSurfAllocNotify == null)
                    {
                        throw new Exception("Could not query the VMR surface allocator.");
                    }
                    // The hidden window must exist here, because its handle is passed to the
                    // allocator's constructor.
                    InitHwnd();
                    VMR9CustomAllocator allocator = new VMR9CustomAllocator(_hwnd.Handle);
                    allocator.PresentHelper = _presentHelper;
                    // Allocator and renderer are linked in both directions: the renderer is told
                    // about the allocator, and the allocator gets the notify interface back.
                    DsError.ThrowExceptionForHR(vmrSurfAllocNotify.AdviseSurfaceAllocator(_userId, allocator));
                    DsError.ThrowExceptionForHR(allocator.AdviseNotify(vmrSurfAllocNotify));
                    // Replaces any previous allocator and subscribes InvokePresentImage to its
                    // OnPresentImage event, so presented frames become ImageUpdated notifications.
                    RegisterCustomAllocator(allocator);
                    DsError.ThrowExceptionForHR(_graph.AddFilter(render, VIDEORENDERNAME));

                    IPin renderInputPin = DsFindPin.ByDirection(render, PinDirection.Input, 0);

                    DsError.ThrowExceptionForHR((_graph as IGraphBuilder).Connect(outputPin, renderInputPin));
                    AMMediaType mt = new AMMediaType();
                    if (outputPin.ConnectionMediaType(mt) == 0)
                    {
                        try
                        {
                            var vih2 = (VideoInfoHeader2)Marshal.PtrToStructure(mt.formatPtr, typeof(VideoInfoHeader2));
                            _presentHelper.Resolution = new Size(vih2.bmiHeader.Width, vih2.bmiHeader.Height);
                            _presentHelper.AspectRatio = new Size(vih2.dwPictAspectRatioX, vih2.dwPictAspectRatioY);
                            if (vih2.AvgTimePerFrame > 0)
                            {
                                _presentHelper.FrameDuration = vih2.AvgTimePerFrame;
                            }
                        }
                        catch (Exception ex)
                        {
                            NVTrace.ExceptionOutput(ex);
                        }
                        DsUtils.FreeAMMediaType(mt);
                    }

                    Marshal.ReleaseComObject(outputPin);
                    Marshal.ReleaseComObject(renderInputPin);
                    Marshal.ReleaseComObject(render);

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                throw ex;
            }
        }

        #region ISampleGrabberCB Members
        /// <summary>
        /// The grabber is set to callback mode 1, so this per-sample method only returns 0.
        /// </summary>
        int ISampleGrabberCB.SampleCB(double sampleTime, nint sample)
        {
            return 0;
        }

        /// <summary>
        /// Runs on the streaming thread. The frame is copied into _presentHelper there, and the
        /// notification is queued on the dispatcher only when UpdateBitmap accepts it. The time is
        /// converted from seconds to 100 ns units: 1.5 s becomes 15,000,000.
        /// </summary>
        int ISampleGrabberCB.BufferCB(double sampleTime, nint buffer, int bufferLen)
        {
            if (_presentHelper.UpdateBitmap(buffer, bufferLen))
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    InvokePresentImage(this, PresentImageArgs.Create((long)(sampleTime * 10000000), -1));
                }), null);
            }
            return 0;
        }
        #endregion
        #region NEE's SampleGrabberCB Members
        /// <summary>
        /// Here pBuffer holds a pointer to the frame data, so the pointer is read from it before
        /// copying. The sample time already arrives in 100 ns units and is passed on unchanged.
        /// </summary>
        void INeSampleGrabberCB.BufferCB(long sampleTime, nint pBuffer, int lBufferLen)
        {
            if (_presentHelper.UpdateBitmap(Marshal.ReadIntPtr(pBuffer), lBufferLen))
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    InvokePresentImage(this, PresentImageArgs.Create(sampleTime, -1));
                }), null);
            }
        }

        /// <summary>
        /// Registered in buffer mode, so per-sample calls are ignored.
        /// </summary>
        void INeSampleGrabberCB.SampleCB(long sampleTime, NEE.IMediaSample pSample)
        {
        }
        #endregion

        /// <summary>
        /// Connects a VMR9 in windowless mode, clipped to and letterboxed inside the given window.
        /// It returns false when there is no graph, source or video pin, and logs and rethrows
        /// exceptions. Only AddFilter and Connect results are checked; the configuration calls
        /// before them are not.
        /// </summary>
        protected bool ConnectVMRHwnd(IBaseFilter source, nint hwnd)
        {
            try
            {
                if (source == null || _graph == null)
                {
                    return false;
                }

                IPin outputPin = DsFindPin.ByMediaType(source, PinDirection.Output, MediaType.Video);
                if (outputPin != null)
                {
                    IBaseFilter render = new VideoMixingRenderer9() as IBaseFilter;
                    IVMRFilterConfig9 filterConfig = render as IVMRFilterConfig9;

                    filterConfig.SetRenderingMode(VMR9Mode.Windowless);

                    filterConfig.SetNumberOfStreams(1);

                    IVMRWindowlessControl9 windowless = render as IVMRWindowlessControl9;

                    windowless.SetVideoClippingWindow(hwnd);

                    IVMRAspectRatioControl9 vmrAspect = render as IVMRAspectRatioControl9;
                    if (vmrAspect != null)
                    {
                        vmrAspect.SetAspectRatioMode(VMRAspectRatioMode.LetterBox);
                    }

                    // The renderer has to be in the graph before UpdateHWndPosition, because that
                    // method finds it by name. It also checks thread access, so this method must
                    // run on the dispatcher thread.
                    DsError.ThrowExceptionForHR(_graph.AddFilter(render, VIDEORENDERNAME));

                    DsRect rect = new DsRect();
                    // Only the window's size is used, and the video is placed at the window's
                    // client origin. For example, a rectangle from left 100 to right 740 gives a
                    // width of 640.
                    GetWindowRect(hwnd, rect);
                    UpdateHWndPosition(0, 0, rect.right - rect.left, rect.bottom - rect.top);

                    IPin renderInputPin = DsFindPin.ByDirection(render, PinDirection.Input, 0);

                    DsError.ThrowExceptionForHR((_graph as IGraphBuilder).Connect(outputPin, renderInputPin));

                    AMMediaType mt = new AMMediaType();

                    if (outputPin.ConnectionMediaType(mt) == 0)
                    {
                        try
                        {
                            VideoInfoHeader2 vih2 = (VideoInfoHeader2)Marshal.PtrToStructure(mt.formatPtr, typeof(VideoInfoHeader2));
                            _presentHelper.AspectRatio = new Size(vih2.dwPictAspectRatioX, vih2.dwPictAspectRatioY);
                            if (vih2.AvgTimePerFrame > 0)
                            {
                                _presentHelper.FrameDuration = vih2.AvgTimePerFrame;
                            }
                        }
                        catch (Exception ex)
                        {
                            NVTrace.ExceptionOutput(ex);
                        }
                        DsUtils.FreeAMMediaType(mt);
                    }

                    Marshal.ReleaseComObject(outputPin);
                    Marshal.ReleaseComObject(renderInputPin);
                    Marshal.ReleaseComObject(render);

                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Maps the whole native video frame onto the given destination rectangle of the windowless
        /// renderer. Example: (10, 20, 640, 360) becomes the destination rect (10, 20, 650, 380).
        /// It does nothing without a graph or a renderer registered under VIDEORENDERNAME.
        /// </summary>
        public void UpdateHWndPosition(int left, int top, int width, int height)
        {
            if (_graph == null)
            {
                return;
            }

            // VerifyAccess throws unless the caller is on the owning dispatcher thread, since the
            // renderer is driven from that thread.
            VerifyAccess();

            IBaseFilter vrWFilter;
            if (0 == _graph.FindFilterByName(VIDEORENDERNAME, out vrWFilter))
            {
                if (vrWFilter != null)
                {
                    var windowless = vrWFilter as IVMRWindowlessControl9;
                    int w, h, arx, ary;
                    windowless.GetNativeVideoSize(out w, out h, out arx, out ary);
                    windowless.SetVideoPosition(new DsRect(0, 0, w, h), new DsRect(left, top, left + width, top + height));
                }
            }
        }

        /// <summary>
        /// Asks the windowless renderer to repaint into the given window and device context,
        /// typically in response to a paint. COM failures are traced and not rethrown.
        /// </summary>
        public virtual void RepaintVideo(nint hwnd, nint hdc)
        {
            if (_graph == null)
            {
                return;
            }

            VerifyAccess();

            IBaseFilter vrWFilter;
            if (0 == _graph.FindFilterByName(VIDEORENDERNAME, out vrWFilter))
            {
                if (vrWFilter != null)
                {
                    try
                    {
                        (vrWFilter as IVMRWindowlessControl9).RepaintVideo(hwnd, hdc);
                    }
                    catch (COMException ex)
                    {
                        NVTrace.TraceOutput(ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Forwards a display mode change to the windowless renderer. Unlike RepaintVideo,
        /// exceptions from this call are not caught here.
        /// </summary>
        public virtual void DisplayModeChanged()
        {
            if (_graph == null)
            {
                return;
            }

            VerifyAccess();

            IBaseFilter vrWFilter;
            if (0 == _graph.FindFilterByName(VIDEORENDERNAME, out vrWFilter))
            {
                if (vrWFilter != null)
                {
                    (vrWFilter as IVMRWindowlessControl9).DisplayModeChanged();
                }
            }
        }
        #endregion

        #region Process Message
        /// <summary>
        /// Runs on the dispatcher for each graph event drained by WndProcHook. On completion,
        /// listeners are told first, and then any queued seek is run asynchronously.
        /// </summary>
        protected virtual void OnMediaEvent(EventCode code, int param1, int param2)
        {
            switch (code)
            {
                case EventCode.Complete:
                    NotifyMediaEnded();
                    SeekLastPending(true);
                    break;
                case EventCode.ErrorAbort:
                    // Only an out-of-memory abort is reported; other abort codes are ignored.
                    if (param1 == unchecked((int)0x8007000E)) //E_OUTOFMEMORY
                    {
                        NotifyOutOfMemory(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles only this graph's notification message, identified by the message id and an
        /// lParam equal to GraphInstanceId. It drains every queued event with a zero timeout until
        /// GetEvent stops returning 0. Any exception is swallowed, and handled is left unchanged.
        /// </summary>
        private nint WndProcHook(nint hwnd, int msg, nint wParam, nint lParam, ref bool handled)
        {
            try
            {
                if (msg == WM_GRAPH_NOTIFY && lParam == (nint)GraphInstanceId && _graph != null)
                {
                    IntPtr param1, param2;
                    EventCode evCode = EventCode.Complete;
                    IMediaEvent mediaEvt = _graph as IMediaEvent;

                    while (mediaEvt.GetEvent(out evCode, out param1, out param2, 0) == 0)
                    {
                        // Event values are copied into locals before queuing the action, because
                        // the parameters are freed right after BeginInvoke and the loop variables
                        // change.
                        var tmpEvCode = evCode;
                        var tmpParam1 = param1.ToInt64();
                        var tmpParam2 = param2.ToInt64();

                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            OnMediaEvent(tmpEvCode, (int)tmpParam1, (int)tmpParam2);
                        }), null);

                            // Each event's parameters are freed as soon as the action is queued;
                            // OnMediaEvent receives only the copied integer values.
                            mediaEvt.FreeEventParams(evCode, param1, param2);
                    }
                }
            }
            catch { }
            return IntPtr.Zero;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Must follow graph construction. It routes graph events to the hidden window tagged with
        /// this instance's id, selects media time, and caches the duration in _presentHelper.
        /// </summary>
        public virtual void SetupFilterGraph()
        {
            if (_graph == null)
            {
                return;
            }
            InitHwnd();
            (_graph as IMediaEventEx).SetNotifyWindow(_hwnd.Handle, WM_GRAPH_NOTIFY, GraphInstanceId);

            SetMediaSeekingInterface(_graph as IMediaSeeking);
        }

        /// <summary>
        /// Creates the hidden window once and gives it a handle. The hook is added only when the
        /// handle is created, so repeated calls do not register WndProcHook twice.
        /// </summary>
        private void InitHwnd()
        {
            if (_hwnd == null)
            {
                _hwnd = new HiddenWindow();
            }

            if (_hwnd.Handle == IntPtr.Zero)
            {
                lock (_hwnd)
                {
                    _hwnd.CreateHandle(new System.Windows.Forms.CreateParams());
                }

                _hwnd.AddHook(WndProcHook);
            }
        }

        /// <summary>
        /// A null interface resets the cached duration to 0. Otherwise the time format is set
        /// before GetDuration is called, so the duration is in 100 ns units.
        /// </summary>
        protected void SetMediaSeekingInterface(IMediaSeeking mediaSeeking)
        {
            if (mediaSeeking == null)
            {
                _presentHelper.Duration = 0;
                return;
            }
            Guid tFormat = TimeFormat.MediaTime;
            mediaSeeking.SetTimeFormat(tFormat);

            long duration;
            mediaSeeking.GetDuration(out duration);
            _presentHelper.Duration = duration;
        }

        /// <summary>
        /// Any previous allocator is unsubscribed and disposed first. A null argument therefore
        /// simply clears the current one.
        /// </summary>
        protected virtual void RegisterCustomAllocator(VMR9CustomAllocator allocator)
        {
            FreeCustomAllocator();

            if (allocator == null)
            {
                return;
            }

            _customAllocator = allocator;
            _customAllocator.OnPresentImage += new EventHandler<PresentImageArgs>(InvokePresentImage);
        }

        /// <summary>
        /// Common sink for frames from the grabber callbacks and from the VMR9 allocator. It stamps
        /// the position, raises ImageUpdated, and then runs the latest queued seek asynchronously,
        /// so each presented frame releases the next coalesced seek.
        /// </summary>
        protected virtual void InvokePresentImage(object sender, PresentImageArgs args)
        {
            args.Position = GetPosition(args.Pts);
            NotifyImageUpdated(args);
            SeekLastPending(true);
        }

        /// <summary>
        /// The base version ignores pts and returns the graph's current position through the
        /// Position property.
        /// </summary>
        protected virtual long GetPosition(long pts)
        {
            return Position;
        }

        protected virtual void FreeCustomAllocator()
        {
            if (_customAllocator == null)
            {
                return;
            }

            // A new delegate with the same target and method equals the subscribed one, so this
            // removes the handler added in RegisterCustomAllocator.
            _customAllocator.OnPresentImage -= new EventHandler<PresentImageArgs>(InvokePresentImage);
            _customAllocator.Dispose();
            _customAllocator = null;
        }

        /// <summary>
        /// Releases the source filter, both engine pins and the graph, in that order, and nulls
        /// each field. MediaClosed is raised only when a graph was actually released.
        /// </summary>
        protected void ResetLocalGraphResources()
        {
            if (_sourceFilter != null)
            {
                Marshal.ReleaseComObject(_sourceFilter);
                _sourceFilter = null;
            }

            if (_neeVideoPin != null)
            {
                Marshal.ReleaseComObject(_neeVideoPin);
                _neeVideoPin = null;
            }

            if (_neeAudioPin != null)
            {
                Marshal.ReleaseComObject(_neeAudioPin);
                _neeAudioPin = null;
            }

            if (_graph != null)
            {
                Marshal.ReleaseComObject(_graph);
                _graph = null;
                NotifyMediaClosed();
            }
        }

        /// <summary>
        /// Synchronized locks on the instance, so Close and Dispose cannot tear down at the same
        /// time. Pending seeks are cleared and the graph is stopped before the notify window is
        /// detached and COM objects are released. The hidden window goes last, after its hook is
        /// removed. Stopped is raised even when there is no graph.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected virtual void FreeResources()
        {
            ClearPendingSeeks();
            StopInternal();
            NotifyStateChanged(PlaybackState.Stopped);

            if (_graph != null)
            {
                (_graph as IMediaEventEx).SetNotifyWindow(IntPtr.Zero, WM_GRAPH_NOTIFY, GraphInstanceId);
            }

            ResetLocalGraphResources();
            _presentHelper.CloseBitmap();

            FreeCustomAllocator();

            if (_hwnd != null)
            {
                _hwnd.RemoveHook(WndProcHook);
                _hwnd.DestroyHandle();
                _hwnd = null;
            }
        }
        #endregion

        #region Play Operations
        /// <summary>
        /// Runs on the dispatcher. Volume and balance are reapplied, and any queued seek is run
        /// synchronously before IMediaControl.Run, so playback starts from the latest requested
        /// position. Exceptions are swallowed and no state change is raised for them.
        /// </summary>
        public virtual void Play()
        {
            Dispatcher.TryInvoke(new Action(() =>
                {
                    try
                    {
                        if (_graph != null)
                        {
                            // 部分视频文件如 VC-1 ，主频格式为 EC-3，graph build之后设置音量，只有声音主频规格选择的时候才会起作用，因此增加以下两句
                            this.Balance = this.Balance;//关键代码，不要拿掉
                            this.Volume = this.Volume;
                        }

                        if (_graph != null)
                        {
                            SeekLastPending(false);
                            (_graph as IMediaControl).Run();
                            NotifyStateChanged(PlaybackState.Running);
                        }
                    }
                    catch { }
                }));
        }

        /// <summary>
        /// Stops the graph and waits for the stopped state, then raises Stopped. Exceptions are
        /// swallowed.
        /// </summary>
        public virtual void Stop()
        {
            Dispatcher.TryInvoke(new Action(() =>
            {
                try
                {
                    StopInternal();
                    NotifyStateChanged(PlaybackState.Stopped);
                }
                catch { }
            }));
        }

        /// <summary>
        /// Queues an absolute seek with the stop position left unchanged (-1 with NoPositioning).
        /// isOptimize sends it through the coalescing path; otherwise SetPosition runs it at once.
        /// </summary>
        public virtual void SeekAsync(long position, bool isOptimize)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (isOptimize)
                {
                    SetPositionAsync(new SeekItem(position, 
                        AMSeekingSeekingFlags.AbsolutePositioning, 
                        -1, 
                        AMSeekingSeekingFlags.NoPositioning));
                }
                else
                {
                    SetPosition(new SeekItem(position,
                        AMSeekingSeekingFlags.AbsolutePositioning,
                        -1,
                        AMSeekingSeekingFlags.NoPositioning));
                }
            }), null);
        }

        /// <summary>
        /// A relative seek by 0 re-seeks the current position, which makes the graph deliver the
        /// current frame again. In the coalescing path, such items are dropped while others are
        /// queued.
        /// </summary>
        public virtual void SeekCurrentAsync(bool isOptimize)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (isOptimize)
                {
                    SetPositionAsync(new SeekItem(0,
                        AMSeekingSeekingFlags.RelativePositioning,
                        -1,
                        AMSeekingSeekingFlags.NoPositioning));
                }
                else
                {
                    SetPosition(new SeekItem(0,
                        AMSeekingSeekingFlags.RelativePositioning,
                        -1,
                        AMSeekingSeekingFlags.NoPositioning));
                }
            }), null);
        }

        /// <summary>
        /// While a seek is pending and the last pending activity was no more than 10,000 ms ago,
        /// the request is queued instead of being run. Example: a pending seek at tick 5000 queues
        /// a request at 8000 (3000 ms), but a request at 16000 (11000 ms) is treated as stale and
        /// seeks directly.
        /// </summary>
        protected virtual void SetPositionAsync(SeekItem item)
        {
            VerifyAccess();
            if (_pendingSeeking && (Environment.TickCount - _lastPendingTickCount) <= 10000)
            {
                // Relative items are not stacked while other requests are queued. Absolute
                // requests are always pushed.
                if (_pendingSeeks.Count > 0 && item.CurrentFlags == AMSeekingSeekingFlags.RelativePositioning)
                {
                    //Discard this item to prevent the stack full
                    return;
                }

                _pendingSeeks.Push(item);
                _lastPendingTickCount = Environment.TickCount;
                return;
            }

            SetPosition(item);
        }

        /// <summary>
        /// Clears the queue, clamps the target into the media, and calls SetPositions. A successful
        /// call marks a seek as pending, so that later optimized seeks wait for a presented frame.
        /// </summary>
        protected virtual void SetPosition(SeekItem item)
        {
            VerifyAccess();

            ClearPendingSeeks();

            if (_graph != null)
            {
                long duration = item.Current;
                if (duration < 0)
                {
                    duration = 0;
                }

                // Targets at or past the end are pulled back by one frame, or by 40,000,000 units
                // (4 s) when the frame duration is unknown. Example: a 100 s duration of
                // 1,000,000,000 with a 400,000 frame duration seeks to 999,600,000.
                if (_presentHelper.Duration > 0 && duration >= _presentHelper.Duration)
                {
                    duration = _presentHelper.Duration -
                               (_presentHelper.FrameDuration <= 0 ? 40000000L : _presentHelper.FrameDuration);
                }

                var ret = (_graph as IMediaSeeking).SetPositions(duration, item.CurrentFlags, item.Stop, item.StopFlags);
                if (ret == 0)
                {
                    _pendingSeeking = true;
                    _lastPendingTickCount = Environment.TickCount;
                }
            }
        }

        /// <summary>
        /// Issues Stop only when the graph is not already stopped. It then polls GetState with a 2
        /// ms timeout until Stopped, and stops polling on a failure HRESULT. Exceptions are
        /// swallowed.
        /// </summary>
        protected virtual void StopInternal()
        {
            try
            {
                if (_graph != null)
                {
                    FilterState state;

                    (_graph as IMediaControl).GetState(2, out state);
                    if (state != FilterState.Stopped)
                    {
                        (_graph as IMediaControl).Stop();
                    }

                    while (state != FilterState.Stopped)
                    {
                        if ((_graph as IMediaControl).GetState(2, out state) < 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Queues FreeResources on the dispatcher. Unlike Dispose, it does not set _disposed, so
        /// the object keeps no record of having been closed.
        /// </summary>
        public virtual void Close()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                FreeResources();
            }), null);
        }

        /// <summary>
        /// Raises Paused only if the Pause call did not throw; exceptions are swallowed.
        /// </summary>
        public virtual void Pause()
        {
            Dispatcher.TryInvoke(new Action(() =>
            {
                try
                {
                    if (_graph != null)
                    {
                        (_graph as IMediaControl).Pause();
                        NotifyStateChanged(PlaybackState.Paused);
                    }
                }
                catch { }
            }));
        }
        #endregion

        #region Pending Seek
        /// <summary>
        /// Drops all queued seeks and the pending flag, so the next optimized seek runs
        /// immediately.
        /// </summary>
        protected virtual void ClearPendingSeeks()
        {
            _pendingSeeking = false;
            _pendingSeeks.Clear();
        }

        /// <summary>
        /// Runs the most recent queued seek and discards the older ones. Example: with A, B and C
        /// pushed, only C is sent to SetPosition. An empty queue just clears the pending flag. The
        /// async form re-checks the state inside the queued action, because it may have changed
        /// before the action runs.
        /// </summary>
        protected virtual void SeekLastPending(bool async)
        {
            if (_graph == null)
            {
                return;
            }

            if (_pendingSeeks.Count <= 0)
            {
                _pendingSeeking = false;
            }

            if (!_pendingSeeking)
            {
                return;
            }

            if (async)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (_graph == null)
                    {
                        return;
                    }

                    if (_pendingSeeking)
                    {
                        _pendingSeeking = false;
                        if (_pendingSeeks.Count > 0)
                        {
                            SetPosition(_pendingSeeks.Pop());
                            _pendingSeeks.Clear();
                        }
                    }
                }), null);
            }
            else
            {
                if (_pendingSeeking)
                {
                    _pendingSeeking = false;
                    if (_pendingSeeks.Count > 0)
                    {
                        SetPosition(_pendingSeeks.Pop());
                        _pendingSeeks.Clear();
                    }
                }
            }
        }
        #endregion

        #region Notifications
        /// <summary>
        /// Each Notify* method raises MediaEventHappened only when a handler is attached; they
        /// differ in the event kind and payload.
        /// </summary>
        protected virtual void NotifyMediaEnded()
        {
            if (MediaEventHappened != null)
            {
                MediaEventHappened(this, new PlaybackEventArgs(PlaybackEvent.MediaEnded, null));
            }
        }

        /// <summary>
        /// The helper is attached as the payload only when both dimensions are within 1..8192. For
        /// example, 1920x1080 passes, while 0x0 or a width of 10000 sends null.
        /// </summary>
        protected virtual void NotifyMediaOpened()
        {
            if (MediaEventHappened != null)
            {
                var isValid = _presentHelper.Resolution.Width > 0 && 
                    _presentHelper.Resolution.Height > 0 &&
                    _presentHelper.Resolution.Width <= 8192 &&
                    _presentHelper.Resolution.Height <= 8192;
                MediaEventHappened(this,
                    new PlaybackEventArgs(PlaybackEvent.MediaOpened, isValid ? _presentHelper : null));
            }
        }

        protected virtual void NotifyMediaUpdated()
        {
            if (MediaEventHappened != null)
            {
                MediaEventHappened(this, new PlaybackEventArgs(PlaybackEvent.MediaUpdated, null));
            }
        }

        protected virtual void NotifyMediaClosed()
        {
            if (MediaEventHappened != null)
            {
                MediaEventHappened(this, new PlaybackEventArgs(PlaybackEvent.MediaClosed, null));
            }
        }

        protected virtual void NotifyMediaFailed(Exception e)
        {
            if (MediaEventHappened != null)
            {
                MediaEventHappened(this, new PlaybackEventArgs(PlaybackEvent.MediaFailed, e));
            }
        }

        /// <summary>
        /// needUndoAction is passed as the payload; graph aborts from OnMediaEvent send false.
        /// </summary>
        protected virtual void NotifyOutOfMemory(bool needUndoAction)
        {
            if (MediaEventHappened != null)
            {
                MediaEventHappened(this, new PlaybackEventArgs(PlaybackEvent.OutOfMemory, needUndoAction));
            }
        }

        protected virtual void NotifyNotEnoughPhysicalMemory()
        {
            if (MediaEventHappened != null)
            {
                MediaEventHappened(this, new PlaybackEventArgs(PlaybackEvent.NotEnoughPhysicalMemory, null));
            }
        }

        protected virtual void NotifyPositionChanged(long position)
        {
            if (MediaEventHappened != null)
            {
                MediaEventHappened(this, PlaybackEventArgs.Create(PlaybackEvent.PositionChanged, position));
            }
        }

        protected virtual void NotifyImageUpdated(PresentImageArgs args)
        {
            if (MediaEventHappened != null)
            {
                MediaEventHappened(this, PlaybackEventArgs.Create(PlaybackEvent.ImageUpdated, args));
            }
        }

        protected virtual void NotifyStateChanged(PlaybackState state)
        {
            if (MediaEventHappened != null)
            {
                MediaEventHappened(this, new PlaybackEventArgs(PlaybackEvent.StateChanged, state));
            }
        }
        #endregion

        #region BG setup fn
        /// <summary>
        /// These three have empty bodies here, so calling them on this class does nothing.
        /// </summary>
        public virtual void BuildGraph(PlayBackSource source)
        {
        }

        public virtual void BuildGraphAsync(PlayBackSource source)
        {
        }

        public virtual void SetEditingMode(bool isEnabled)
        {
        }

        /// <summary>
        /// With bAsynchronous, the handler is created through
        /// DispatcherHelper.CreateDispatcherObject. Otherwise it is created with Activator on the
        /// calling thread, and, being a DispatcherObject, it is bound to that thread's dispatcher.
        /// </summary>
        internal static T CreateHandler<T>(bool bAsynchronous) where T : DirectShowBuilder
        {
            T m_handler = null;
            if (bAsynchronous)
            {
                m_handler = DispatcherHelper.CreateDispatcherObject<T>(null);
            }
            else
            {
                m_handler = Activator.CreateInstance<T>();
            }
            return m_handler;
        }
        #endregion
    }
}
