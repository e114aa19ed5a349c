/*
 * Displays decoded video frames in WPF: GrabberPlayer builds a media-file or timeline filter
 * graph, receives playback events, and points its own Image and a second GrabberContainer image at
 * one shared bitmap. PlayBackSource factory methods describe what to open, and the file builders
 * turn that description into a graph whose video and audio branches are connected as the media
 * type allows. PresentHelper owns the memory section behind that bitmap, copies frame buffers into
 * it, and keeps a stack of surfaces shared between a rendering thread and a presenting thread.
 * HiddenWindow forwards native window messages to a locked list of hook delegates, and
 * PlaybackEventArgs hands out reused event objects from a small ring.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using NEE;

namespace SelleVan.Common
{
    #region Interop and player

    /// <summary>
    /// 
    /// </summary>
    public class HiddenWindow : System.Windows.Forms.NativeWindow
    {
        #region AddHook

        /// <summary>
        /// 
        /// </summary>
        /// <param name="method"></param>
        public void AddHook(WndProcHookDelegate method)
        {
            // A delegate already in the list is not added again, so each registered hook runs at
            // most once per message.
            if (m_handlerlist.Contains(method))
                return;

            // Locks the same SyncRoot that WndProc holds while enumerating, so a hook cannot be
            // added from another thread while a message is being dispatched; changing a List
            // during foreach would throw.
            lock(((System.Collections.ICollection)m_handlerlist).SyncRoot)
            {
                this.m_handlerlist.Add(method);
            }
        }

        #endregion

        #region RemoveHook

        /// <summary>
        /// 
        /// </summary>
        /// <param name="method"></param>
        public void RemoveHook(WndProcHookDelegate method)
        {
            lock (((System.Collections.ICollection)m_handlerlist).SyncRoot)
            {
                // Removing a delegate that is not in the list leaves the list unchanged.
                this.m_handlerlist.Remove(method);
            } 
        }
        #endregion

        #region WndProcHook definition
        /// <summary>
        /// A hook sets handled to true to stop the hooks registered after it from seeing the
        /// message.
        /// </summary>
        public delegate IntPtr WndProcHookDelegate(
            IntPtr hwnd,
            int msg,
            IntPtr wParam,
            IntPtr lParam,
            ref bool handled
            );
        #endregion
        /// <summary>
        /// The registered hooks in registration order; AddHook, RemoveHook and WndProc all lock its
        /// SyncRoot when they change or walk it.
        /// </summary>
        readonly System.Collections.Generic.List<WndProcHookDelegate> m_handlerlist = new System.Collections.Generic.List<WndProcHookDelegate>();

        #region WndProc

        /// <summary>
        /// 
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            bool handled = false;

            lock (((System.Collections.ICollection)m_handlerlist).SyncRoot)
            {
                foreach (WndProcHookDelegate hook in this.m_handlerlist)
                {
                    // Hooks run in registration order and share one handled flag, so the first
                    // hook that sets it ends the loop.
                    hook(m.HWnd, m.Msg, m.WParam, m.LParam, ref handled);
                    if (handled == true)
                        break;
                }
            }

            // Default processing always follows, even when a hook reported the message as handled.
            base.WndProc(ref m);
        }
        #endregion

    } // ** end class HiddenWindow

    /// <summary>
    /// thumnail container
    /// </summary>
    public class GrabberContainer : FrameworkElement
    {
        #region private fields

        /// <summary>
        /// 
        /// </summary>
        protected Border _border;

        #endregion

        /// <summary>
        /// 
        /// </summary>
        public Image VideoImage { get; private set; }

        #region constructor or destructor
        /// <summary>
        /// 
        /// </summary>
        public GrabberContainer()
        {
            // The image is wrapped in a border that clips it; the -1 Y factor mirrors it
            // vertically, and GrabberPlayer later swaps in a transform whose X factor corrects the
            // aspect ratio.
            VideoImage = new System.Windows.Controls.Image();
            VideoImage.RenderTransformOrigin = new Point(0.5, 0.5);
            VideoImage.LayoutTransform = new ScaleTransform(1, -1);

            _border = new System.Windows.Controls.Border();
            _border.ClipToBounds = true;
            _border.Child = VideoImage;
            // Registers the border as this element's single visual child, which is what
            // VisualChildrenCount and GetVisualChild report and what the layout overrides measure
            // and arrange.
            this.AddVisualChild(_border);
        }

        /// <summary>
        /// 
        /// </summary>
        public void Uninit()
        {
            if (VideoImage != null)
            {
                // Clears only the image source; the element and its transform stay in place for
                // the next bitmap.
                this.VideoImage.Source = null;
            }
        }
        #endregion

        #region MeasureOverride
        /// <summary>
        /// 
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // Layout is delegated wholly to the border: it is measured with the full available
            // size and arranged over the full final rectangle.
            _border.Measure(availableSize);

            return _border.DesiredSize;
        }
        #endregion

        #region ArrangeOverride
        /// <summary>
        /// 
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            _border.Arrange(new Rect(finalSize));

            return finalSize;
        }
        #endregion

        #region VisualChildrenCount
        /// <summary>
        /// 
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }
        #endregion

        #region GetVisualChild
        /// <summary>
        /// 
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override Visual GetVisualChild(int index)
        {
            // Any index above 0 throws; the border is the only child.
            if (index > 0)
                throw new IndexOutOfRangeException();

            return _border;
        }
        #endregion
    } // ** end class GrabberContainer

    /// <summary>
    /// 
    /// </summary>
    public class GrabberPlayer : BasePlayer
    {
        #region private fields

        /// <summary>
        /// 
        /// </summary>
        protected Border _border;
        /// <summary>
        /// 
        /// </summary>
        protected Image _videoImage;
        /// <summary>
        /// 
        /// </summary>
        protected BitmapSource _bitmapSouce;
        /// <summary>
        /// 
        /// </summary>
        protected bool _isUpdated;

        #endregion

        #region properties
        /// <summary>
        /// Control Keep Last Frame
        /// </summary>
        public bool IsKeepFrame { get; set; }
        /// <summary>
        /// Thumbnail container
        /// </summary>
        public GrabberContainer Container { get; private set; }
        #endregion

        #region Constructor
        /// <summary>
        /// 
        /// </summary>
        public GrabberPlayer()
        {
            // With IsKeepFrame false, a newly opened bitmap is shown at once and the images are
            // cleared when media closes.
            IsKeepFrame = false;

            _videoImage = new System.Windows.Controls.Image();
            _videoImage.RenderTransformOrigin = new Point(0.5, 0.5);
            _videoImage.LayoutTransform = new ScaleTransform(1, -1);

            _border = new System.Windows.Controls.Border();
            _border.ClipToBounds = true;
            _border.Child = _videoImage;
            this.AddVisualChild(_border);

            // The container is a second view: OnPlaybackEvent gives its image the same source and
            // scale transform as this player's own image.
            Container = new GrabberContainer();
        }
        #endregion

        #region Init
        /// <summary>
        /// 
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // A builder is created only when none exists yet and a source has been set: a media
            // file gets the file builder, every other source type the timeline builder.
            if (_builder == null && _source != null)
            {
                if (_source.Type == PlayBackSourceType.MediaFile)
                    _builder = DirectShowBuilder.CreateHandler<GrabberMediaFileBuilder>(true);
                else
                    _builder = DirectShowBuilder.CreateHandler<GrabberTimelineBuilder>(true);

                // Builder events are routed into the player's playback event handling.
                _builder.MediaEventHappened += HandlePlaybackEvent;
            }

        }
        #endregion


        #region Uninit
        protected override void Uninit()
        {
            base.Uninit();

            // Drops the bitmap reference and clears both images so neither keeps drawing the old
            // frame after teardown.
            if (_bitmapSouce != null)
            {
                _bitmapSouce = null;
            }

            if (this._videoImage != null)
            {
                this._videoImage.Source = null;
            }

            if (this.Container != null)
            {
                Container.Uninit();
            }
        }

        #endregion

        #region MeasureOverride
        /// <summary>
        /// MeasureOverride, override the base virtual method
        /// </summary>
        /// <param name="availableSize"></param>
        /// <returns></returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            _border.Measure(availableSize);

            return _border.DesiredSize;
        }
        #endregion

        #region ArrangeOverride

        /// <summary>
        /// ArrangeOverride, override the base virtual method.
        /// </summary>
        /// <param name="finalSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            _border.Arrange(new Rect(finalSize));

            return finalSize;
        }
        #endregion

        #region VisualChildrenCount
        /// <summary>
        /// VisualChildrenCount, override the base virtual method
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                return 1;
            }
        }
        #endregion

        #region GetVisualChild
        /// <summary>
        /// GetVisualChild, override the base virtual method
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        protected override Visual GetVisualChild(int index)
        {
            if (index > 0)
                throw new IndexOutOfRangeException();
            
            return _border;
        }
        #endregion

        #region OpenSource

        /// <summary>
        /// Open a new media file.
        /// </summary>
        /// <param name="source"></param>
        public override void OpenSource(PlayBackSource source)
        {
            // Only sources with a timeline are compared; file sources pass straight to the base.
            if (source != null && source.Timeline != null)
            {
                // A format change forces IsRebuild to true. The comparison also sets the new
                // timeline's output color format, and it does so before base.OpenSource reads the
                // source.
                if (CompareVideoFormat(_source == null ? null : _source.Timeline, source.Timeline))
                {
                    source.IsRebuild = true;
                }
            }

            base.OpenSource(source);
        }


        /// <summary>
        /// 比较两个时间线的视频格式是否相同
        /// </summary>
        /// <param name="t1"></param>
        /// <param name="t2"></param>
        /// <returns></returns>
        bool CompareVideoFormat(NEE.NeTimeline t1, NEE.NeTimeline t2)
        {
            // A missing or empty new timeline counts as a change and returns before any format is
            // touched.
            if (t2 == null || t2.Duration <= 0)  ///直接播放
                return true;

            // The result stays true unless both timelines are non-empty and group 0 matches in
            // aspect ratio, width, height, preview quality and frame duration; for example
            // 1920x1080 then 1280x720 returns true.
            bool isFormatChanged = true;
            NEE.TLVideoFormat format2 = ((NEE.INeTimelineGroup)t2.GetGroup(0)).OutputFormat.VideoFormat;
            if (t1 != null && t1.Duration > 0)
            {
                NEE.TLVideoFormat format1 = ((NEE.INeTimelineGroup)t1.GetGroup(0)).OutputFormat.VideoFormat;
                if (format1.AspectRatio == format2.AspectRatio &&
                    format1.Height == format2.Height &&
                    format1.Width == format2.Width &&
                    format1.PreviewQuality == format2.PreviewQuality &&
                    format1.FrameDuration == format2.FrameDuration)
                {
                    isFormatChanged = false;
                }
            }

            // The adjusted format is assigned back through the output format into group 0, whether
            // or not the format changed.
            NEE.TLOutputFormat outFmt = ((NEE.INeTimelineGroup)t2.GetGroup(0)).OutputFormat;
            format2.Color = NEE.TLColorSpace.ColorSpace_32_ARGB;   // 此处设置成32位，否则会报异常错误！
            outFmt.VideoFormat = format2;
            ((NEE.INeTimelineGroup)t2.GetGroup(0)).OutputFormat = outFmt;

            return isFormatChanged;
        }
        #endregion

        #region OnPlaybackEvent
        /// <summary>
        /// 处理消息回调回来的各个消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnPlaybackEvent(object sender, PlaybackEventArgs e)
        {
            // Base handling runs first; the branches below only update the bitmap and the two
            // images.
            base.OnPlaybackEvent(sender, e);

            if (e.Event == PlaybackEvent.MediaOpened)
            {
                // Without a builder the open event is ignored and no bitmap is created.
                if (_builder == null)
                {
                    return;
                }

                var data = e.Data as PresentHelper;
                if (data != null)
                {
                    Size resolution = data.Resolution;
                    Size aspectRatio = data.AspectRatio;
                    int activeWidth = (int)resolution.Width;
                    int activeHeight = (int)resolution.Height;

                    // Any previous bitmap is dropped so each opened media gets a bitmap sized to
                    // its own resolution.
                    if (_bitmapSouce != null)
                    {
                        _bitmapSouce = null;
                    }

                    if (_bitmapSouce == null)
                    {
                        // A zero or negative resolution leaves no bitmap, so later ImageUpdated
                        // events do nothing.
                        if (activeWidth <= 0 || activeHeight <= 0)
                        {
                            return;
                        }

                        // CreateBitmap returns null when it fails, which likewise leaves later
                        // ImageUpdated events with nothing to refresh.
                        _bitmapSouce = data.CreateBitmap(resolution);

                        double rate = 1;
                        if (_source != null && aspectRatio != Size.Empty)
                        {
                            // Horizontal stretch that turns stored pixels into the display aspect:
                            // 720x576 at 16:9 gives 576*16/(9*720) ≈ 1.422, so 720 pixels display
                            // as about 1024, and 1024/576 ≈ 16/9.
                            rate = activeHeight * aspectRatio.Width / (aspectRatio.Height * activeWidth);
                        }

                        // The -1 keeps the vertical mirror set up in the constructor.
                        _videoImage.LayoutTransform = new ScaleTransform(rate, -1);

                        if (this.Container != null)
                            this.Container.VideoImage.LayoutTransform = new ScaleTransform(rate, -1);

                        // In keep-frame mode the images keep showing the previous bitmap until the
                        // first ImageUpdated; the flag marks that the swap is still pending.
                        if (IsKeepFrame)
                        {
                            _isUpdated = true;
                        }
                        else
                        {
                            _videoImage.Source = _bitmapSouce;

                            if (this.Container != null)
                            {
                                this.Container.VideoImage.Source = _bitmapSouce;
                            }
                        }
                    }
                }

                return;
            }

            if (e.Event == PlaybackEvent.ImageUpdated)
            {
                try
                {
                    if (_bitmapSouce != null)
                    {
                        // Invalidate makes WPF re-read the memory section the frame was copied
                        // into; without it the image would keep showing stale pixels.
                        if (_bitmapSouce is InteropBitmap)
                        {
                            (_bitmapSouce as InteropBitmap).Invalidate();
                        }

                        // Performs the swap postponed by MediaOpened, once, on the first frame;
                        // after the flag is cleared, later frames only invalidate.
                        if (IsKeepFrame && _isUpdated)
                        {
                            _videoImage.Source = _bitmapSouce;

                            if (this.Container != null)
                            {
                                this.Container.VideoImage.Source = _bitmapSouce;
                            }

                            _isUpdated = false;
                        }
                    }
                }
                catch
                {
                    ;
                }

                return;
            }

            if (e.Event == PlaybackEvent.MediaClosed)
            {
                // The bitmap reference is always dropped; in keep-frame mode the images still hold
                // the last bitmap and keep showing it.
                if (_bitmapSouce != null)
                {
                    _bitmapSouce = null;
                }

                if (!IsKeepFrame)
                {
                    if (this._videoImage != null)
                    {
                        this._videoImage.Source = null;

                        if (this.Container != null)
                        {
                            this.Container.VideoImage.Source = null;
                        }
                    }
                }

                return;
            }

        }
        #endregion

    }

    /// <summary>
    /// 
    /// </summary>
    public class PlaybackEventArgs : EventArgs
    {
        #region Static methods
        static List<PlaybackEventArgs> _args;
        private static int _index;
        /// <summary>
        /// Returns pooled instances in turn from a ring of ten, so the eleventh call reuses and
        /// overwrites the object from the first: calls 0 to 9 use slots 0 to 9 and call 10 uses
        /// slot 0 again. Handlers must not keep the object past the next calls. The pool and index
        /// are static and lazily built, shared by all callers.
        /// </summary>
        public static PlaybackEventArgs Create(PlaybackEvent e, object data)
        {
            if (_args == null)
            {
                _args = new List<PlaybackEventArgs>(ListCount);
                for (int i = 0; i< ListCount; i++)
                {
                    _args.Add(new PlaybackEventArgs(PlaybackEvent.Unknown, null));
                }
            }

            var arg = _args[_index];
            arg.Event = e;
            arg.Data = data;

            _index++;
            if (_index >= ListCount)
            {
                _index = 0;
            }

            return arg;
        }

        const int ListCount = 10;

        #endregion
        #region Constructor

        /// <summary>
        /// Direct construction bypasses the pool and gives an instance that is never reused.
        /// </summary>
        public PlaybackEventArgs(PlaybackEvent e, object data)
        {
            Event = e;
            Data = data;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public PlaybackEvent Event { get; set; }

        /// <summary>
        /// 
        /// </summary>
        public object Data { get; set; }

        #endregion
    }

    /// <summary>
    /// 
    /// </summary>
    public class PlayBackSource
    {
        #region enum

        /// <summary>
        /// These fields are filled only by the factory methods below and read by the player and
        /// builders.
        /// </summary>
        internal PlayBackSourceType Type;

        internal string MediaFileName;

        internal NEE.NeTimeline Timeline;

        internal string TimelineId;

        internal bool IsRebuild;

        internal PlaybackMediaType MediaType;

        internal bool IsUpdateAudio;

        internal long StartPosition;

        /// <summary>
        /// -1 is the default stop position, the value the factories also default to.
        /// </summary>
        internal long StopPosition = -1;

        #region additional properties

        /// <summary>
        /// Video or Audio play speed ratio
        /// </summary>
        internal double SpeedRatio = 1.0;

        // AudioIndex for audio track number
        // AudioIndex = -1 use default audio
        internal int AudioIndex = -1;

        /// <summary>
        /// if True duplicate the second field as progressive
        /// </summary>
        internal bool IsInterlacedVideo;

        /// <summary>
        /// No factory sets OutSize, so it stays Size.Empty; only CreateAVSource sets IsUseOutSize.
        /// </summary>
        internal Size OutSize = Size.Empty;
        internal bool IsUseOutSize;

        /// <summary>
        /// 控制音频文件的播放
        /// 如果视频是在音频的全部创作范围之内，则视频是和音频一起截取的，
        /// 如果视频是在音频的全部创作范围之外，则视频丢弃该音频。
        /// </summary>
        internal long MediaSetDuration = -1; 

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Private, so instances come only from the factory methods.
        /// </summary>
        private PlayBackSource()
        {

        }
        #endregion

        #region Static method
        /// <summary>
        /// Create PlaybackSource from video file
        /// </summary>
        /// <param name="mediafile">media file name</param>
        /// <param name="speedRatio">播放速率:0.2~5.0</param>
        /// <param name="startPos">开始位置，单位：秒</param>
        /// <param name="stopPos">结束位置，单位：秒</param>
        /// <param name="isInterlacedVideo">是否是隔行素材</param>
        /// <returns></returns>
        public static PlayBackSource CreateVideoSource(string mediafile,
            double speedRatio = 1.0, long startPos = 0, long stopPos = -1, bool isInterlacedVideo = false)
        {            
            PlayBackSource source = new PlayBackSource();
            source.Type = PlayBackSourceType.MediaFile;
            source.MediaFileName = mediafile;
            // IsVideo makes BuildAVGraph skip the audio branch.
            source.MediaType = PlaybackMediaType.IsVideo;
            source.SpeedRatio = speedRatio;
            source.IsInterlacedVideo = isInterlacedVideo;
            source.StartPosition = startPos;
            source.StopPosition = stopPos;

            return source;
        }

        /// <summary>
        /// Create PlaybackSource from audio file
        /// </summary>
        /// <param name="mediafile">media file name</param>
        /// <param name="audioIndex">the audio track index, the track will be mix or mono channel</param>
        /// <param name="mediaSetDuration">media set duration, -1 = not set</param>
        /// <param name="startPos">开始位置，单位：秒</param>
        /// <param name="stopPos">结束位置，单位：秒</param>
        /// <returns></returns>
        public static PlayBackSource CreateAudioSource(string mediafile, 
            int audioIndex = -1, long mediaSetDuration = -1, long startPos = 0, long stopPos = -1)
        {
            PlayBackSource source = new PlayBackSource();
            source.Type = PlayBackSourceType.MediaFile;
            source.MediaFileName = mediafile;
            // IsAudio makes BuildAVGraph skip the video branch.
            source.MediaType = PlaybackMediaType.IsAudio;
            source.AudioIndex = audioIndex;
            source.StartPosition = startPos;
            source.StopPosition = stopPos;
            source.MediaSetDuration = mediaSetDuration;

            return source;
        }

        /// <summary>
        /// Create PlaybackSource from audio and video file
        /// </summary>
        /// <param name="mediafile">the file have video and audio stream</param>
        /// <param name="audioIndex">the audio track index, the track will be mix or mono channel</param>
        /// <param name="startPos">开始位置，单位：秒</param>
        /// <param name="stopPos">结束位置，单位：秒</param>
        /// <param name="isInterlacedVideo">是否是隔行素材</param>
        /// <param name="isUseOutSize">是否使用输出尺寸，用于宽屏转发</param>
        /// <returns></returns>
        public static PlayBackSource CreateAVSource(string mediafile, 
            int audioIndex = -1, long startPos = 0, long stopPos = -1,
            bool isInterlacedVideo = false, bool isUseOutSize = false)
        {
            PlayBackSource source = new PlayBackSource();
            source.Type = PlayBackSourceType.MediaFile;
            source.MediaFileName = mediafile;
            // IsVideoAudio keeps both branches in BuildAVGraph.
            source.MediaType = PlaybackMediaType.IsVideoAudio;
            source.AudioIndex = audioIndex;
            source.StartPosition = startPos;
            source.StopPosition = stopPos;
            source.IsInterlacedVideo = isInterlacedVideo;
            source.IsUseOutSize = isUseOutSize;

            return source;
        }

        /// <summary>
        /// Create PlaybackSource from timeline.
        /// </summary>
        /// <param name="timeline">current timeline for generating clip</param>
        /// <param name="timelineId">the current timeline number.</param>
        /// <param name="isRebuild">if true, rebuild the graph</param>
        /// <param name="startPos">播放开始的位置 -1 = 最后一帧</param>
        /// <returns></returns>
        public static PlayBackSource CreateTimeline(NEE.NeTimeline timeline, string timelineId, bool isRebuild, long startPos = 0)
        {
            PlayBackSource source = new PlayBackSource(); 
            // A Timeline type makes GrabberPlayer.Init pick the timeline builder.
            source.Type = PlayBackSourceType.Timeline;
            source.Timeline = timeline;
            source.IsRebuild = isRebuild;
            source.TimelineId = timelineId;
            source.StartPosition = startPos;
            return source;
        }

        /// <summary>
        /// Create PlaybackSource to updateAudio.
        /// </summary>
        /// <param name="timeline">current timeline for generating audio</param>
        /// <param name="timelineId">the current timeline number.</param>
        /// <returns></returns>
        public static PlayBackSource CreateUpdateAudio(NEE.NeTimeline timeline, string timelineId, long startPos = 0)
        {
            PlayBackSource source = new PlayBackSource(); 
            source.Type = PlayBackSourceType.Timeline;
            source.Timeline = timeline;
            source.TimelineId = timelineId;
            // IsRebuild stays false here; only IsUpdateAudio marks this kind of source.
            source.IsUpdateAudio = true;
            source.StartPosition = startPos;

            return source;
        }
        #endregion
    }
    #endregion

    #region media builder
    internal class D3DImageMediaFileBuilder : DirectShowBuilder
    {
        /// <summary>
        /// First output pin of the source filter, kept after a successful build for position
        /// queries and released by FreeResources or when a build fails.
        /// </summary>
        protected Interop.IPin _videoPin;

        #region BuildGraph
        /// <summary>
        /// Build WPF media file graph
        /// </summary>
        public override void BuildGraph(PlayBackSource source)
        {
            // Runs the build on the builder's dispatcher, since BuildAVGraph calls VerifyAccess
            // first.
            DispatcherExtension.TryInvoke(Dispatcher, new Action(() =>
            {
                this.BuildAVGraph(source.MediaFileName, source.MediaType, 
                    source.OutSize, source.SpeedRatio, source.MediaSetDuration, source.AudioIndex, source.IsInterlacedVideo); 
            }));
        }

        public override void BuildGraphAsync(PlayBackSource source)
        {
            // Queues the build on the dispatcher and returns without waiting for it.
            Dispatcher.BeginInvoke(new Action(()=>
            {
                this.BuildGraph(source);
            }));
        }
        #endregion

        #region SeekCurrent
        /// <summary>
        /// Empty override: seek requests do nothing for this builder.
        /// </summary>
        public override void SeekCurrentAsync(bool isOptimize)
        {
        }
        #endregion

        #region private methods
        protected virtual void BuildAVGraph(string filePath, PlaybackMediaType assetType, 
            Size outSize, double speedRatio, long mediaSetDuration=-1, int audioIndex = -1, bool isInterlacedVideo = false)
        {
            VerifyAccess();

            // The previous graph and pin are freed before building, so a failed build leaves
            // nothing from the old media open.
            FreeResources();

            Interop.IBaseFilter fileSrc = null;
            Interop.IBaseFilter uyvyCvr = null;

            try
            {
                bool hasVideo = true;
                bool hasAudio = true;

                // Media types other than IsAudio and IsVideo keep both branches.
                if (assetType == PlaybackMediaType.IsAudio)
                {
                    hasVideo = false;
                }
                else if (assetType == PlaybackMediaType.IsVideo)
                {
                    hasAudio = false;
                }

                fileSrc = this.CreateNeFileSrcXFilter(filePath, hasVideo, speedRatio, outSize, mediaSetDuration, audioIndex, isInterlacedVideo);
                bool isVideoOk = false;
                bool isAudioOk = false;

                if (hasVideo)
                {
                    // A color converter is inserted between the source and the video renderer.
                    uyvyCvr = ConnectColorCvrtFilter(fileSrc);
                    // If neither the video nor the audio stream connects, the graph is not set up
                    // and the open fails through NotifyMediaFailed.
                    isVideoOk = ConnectVMR9CusAllc(uyvyCvr);

                    // Output pin 0 of the source is taken as the video pin that GetPosition
                    // queries.
                    _videoPin = Interop.DsFindPin.ByDirection(fileSrc, Interop.PinDirection.Output, 0);
                }

                if (hasAudio)
                    isAudioOk = ConnectAudioRenderer(fileSrc);

                // The open succeeds if either branch connects; for example an AV file whose audio
                // fails to connect still opens with video only.
                if (isVideoOk || isAudioOk)
                {
                    this.SetupFilterGraph();
                    this.NotifyMediaOpened();
                }
                else
                {
                    // Throwing here sends the no-stream case through the same catch and
                    // NotifyMediaFailed path as any other failure.
                    throw new InvalidOperationException();
                }
            }
            catch (Exception ex)
            {
                NotifyMediaFailed(ex);
                if (_videoPin != null)
                {
                    Marshal.ReleaseComObject(_videoPin);
                    this._videoPin = null;
                }
            }
            finally
            {
                // Local references to the source and converter are released whether or not the
                // build succeeded.
                if (fileSrc != null)
                    Marshal.ReleaseComObject(fileSrc);
                if (uyvyCvr != null)
                    Marshal.ReleaseComObject(uyvyCvr);
            }

        }

  
        #endregion

        #region overrided methods
        protected override void FreeResources()
        {
            base.FreeResources();

            // Base resources are freed first, then the held video pin.
            if (_videoPin != null)
            {
                Marshal.ReleaseComObject(this._videoPin);
                this._videoPin = null;
            }
        }

        /// <summary>
        /// get current position
        /// </summary>
        /// <returns></returns>
        protected override Int64 GetPosition(Int64 pts)
        {
            // When the pin supports IMediaSeeking, its current position is returned and pts is
            // ignored; otherwise the base decides.
            if (this._videoPin is Interop.IMediaSeeking)
            {
                Int64 currentPosition = 0;
                (this._videoPin as Interop.IMediaSeeking).GetCurrentPosition(out currentPosition);
                return currentPosition;
            }
            else
            {
                return base.GetPosition(pts);
            }
        }

        /// <summary>
        /// processes events from the DirectShow Filter Graph.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        protected override void OnMediaEvent(Interop.EventCode code, System.Int32 param1, System.Int32 param2)  
        {
            // End of the video stream triggers SeekLastPending(true) instead of the base handling;
            // every other event code goes to the base.
            if (code == Interop.EventCode.EndOfVideoStream)
            {
                SeekLastPending(true);
            }
            else
            {
                base.OnMediaEvent(code, param1, param2);
            }
        }
        #endregion
    }

    /// <summary>
    /// Same build steps as the base builder, except the converted video goes to
    /// ConnectNeVideoRender instead of ConnectVMR9CusAllc.
    /// </summary>
    internal class GrabberMediaFileBuilder : D3DImageMediaFileBuilder
    {
        #region private methods
        protected override void BuildAVGraph(string filePath, PlaybackMediaType assetType, 
            Size outSize, double speedRatio, long mediaSetDuration =-1, int audioIndex = -1, bool isInterlacedVideo = false)
        {
            VerifyAccess();

            FreeResources();

            Interop.IBaseFilter fileSrc = null;
            Interop.IBaseFilter uyvyCvr = null;

            try
            {
                bool hasVideo = true;
                bool hasAudio = true;

                if (assetType == PlaybackMediaType.IsAudio)
                {
                    hasVideo = false;
                }
                else if (assetType == PlaybackMediaType.IsVideo)
                {
                    hasAudio = false;
                }

                fileSrc = this.CreateNeFileSrcXFilter(filePath, hasVideo, speedRatio, outSize, mediaSetDuration, audioIndex, isInterlacedVideo);
                bool isVideoOk = false;
                bool isAudioOk = false;

                if (hasVideo)
                {
                    uyvyCvr = ConnectColorCvrtFilter(fileSrc);
                    isVideoOk = ConnectNeVideoRender(uyvyCvr);

                    _videoPin = Interop.DsFindPin.ByDirection(fileSrc, Interop.PinDirection.Output, 0);
                }

                if (hasAudio)
                    isAudioOk = ConnectAudioRenderer(fileSrc);

                if (isVideoOk || isAudioOk)
                {
                    this.SetupFilterGraph();
                    this.NotifyMediaOpened();
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            catch (Exception ex)
            {
                NotifyMediaFailed(ex);
                if (_videoPin != null)
                {
                    Marshal.ReleaseComObject(_videoPin);
                    this._videoPin = null;
                }
            }
            finally
            {
                if (fileSrc != null)
                    Marshal.ReleaseComObject(fileSrc);
                if (uyvyCvr != null)
                    Marshal.ReleaseComObject(uyvyCvr);
            }
        }

        #endregion

    }

    /// <summary>
    /// Same build steps, but video is rendered into the window handle in HWndVideo.
    /// </summary>
    internal class HWndMediaFileBuilder : D3DImageMediaFileBuilder
    {
        #region private methods
        protected override void BuildAVGraph(string filePath, PlaybackMediaType assetType,
            Size outSize, double speedRatio, long mediaSetDuration=-1, int audioIndex = -1, bool isInterlacedVideo = false)
        {
            VerifyAccess();

            FreeResources();

            Interop.IBaseFilter fileSrc = null;
            Interop.IBaseFilter uyvyCvr = null;

            try
            {
                bool hasVideo = true;
                bool hasAudio = true;

                if (assetType == PlaybackMediaType.IsAudio)
                {
                    hasVideo = false;
                }
                else if (assetType == PlaybackMediaType.IsVideo)
                {
                    hasAudio = false;
                }

                fileSrc = this.CreateNeFileSrcXFilter(filePath, hasVideo, speedRatio, outSize, mediaSetDuration, audioIndex, isInterlacedVideo);
                bool isVideoOk = false;
                bool isAudioOk = false;

                if (hasVideo)
                {
                    uyvyCvr = ConnectColorCvrtFilter(fileSrc);
                    // A missing window handle throws, which lands in the catch and reports the
                    // open as failed; the converter already created is still released in finally.
                    if (this.HWndVideo == IntPtr.Zero)
                        throw new ArgumentException();

                    isVideoOk = ConnectVMRHwnd(uyvyCvr, HWndVideo);
                    _videoPin = Interop.DsFindPin.ByDirection(fileSrc, Interop.PinDirection.Output, 0);
                }

                if (hasAudio)
                    isAudioOk = ConnectAudioRenderer(fileSrc);

                if (isVideoOk || isAudioOk)
                {
                    this.SetupFilterGraph();
                    this.NotifyMediaOpened();
                }
                else
                {
                    throw new InvalidOperationException();
                }
            }
            catch (Exception ex)
            {
                NotifyMediaFailed(ex);
                if (_videoPin != null)
                {
                    Marshal.ReleaseComObject(_videoPin);
                    this._videoPin = null;
                }
            }
            finally
            {
                if (fileSrc != null)
                    Marshal.ReleaseComObject(fileSrc);
                if (uyvyCvr != null)
                    Marshal.ReleaseComObject(uyvyCvr);
            }

        }

        #endregion
    }

    #endregion

    #region present helper
    /// <summary>
    /// Holds the memory section behind the displayed bitmap and a pool of surfaces that render and
    /// present callers take and return.
    /// </summary>
    public class PresentHelper
    {
        #region private methods
        /// <summary>
        /// Guards the mapping handles, view pointer and buffer size across CreateBitmap,
        /// UpdateBitmap and CloseBitmap.
        /// </summary>
        private object _lockBuffer = new object();
        private IntPtr _bufferHandle = IntPtr.Zero;
        private IntPtr _fileMappingHandle = IntPtr.Zero;
        #region dll import
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr CreateFileMapping(IntPtr hFile, IntPtr lpFileMappingAttributes, uint flProtect, uint dwMaximumSizeHigh, uint dwMaximumSizeLow, string lpName);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr MapViewOfFile(IntPtr hFileMappingObject, uint dwDesiredAccess, uint dwFileOffsetHigh, uint dwFileOffsetLow, uint dwNumberOfBytesToMap);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool UnmapViewOfFile(IntPtr lpBaseAddress);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hHandle);

        /// <summary>
        /// Raw copy of a frame buffer into the mapped view.
        /// </summary>
        [DllImport("Kernel32.dll", EntryPoint = "RtlMoveMemory")]
        static extern void CopyMemory(IntPtr Destination, IntPtr Source, int Length);

        #endregion
        #endregion

        /// <summary>
        /// Surfaces currently not taken by a Lock call; _event is signalled by UnLockRender so a
        /// blocked LockPresent or Release can recheck it.
        /// </summary>
        private Stack<SurfaceInfo> _surfaces;
        AutoResetEvent _event;
        /// <summary>
        /// Fixed total number of surfaces; Release waits until the stack holds this many again.
        /// </summary>
        private int _surfacesNum;
        private uint _bufferSize;
        private WriteableBitmap _wBitmap;
        private long _frameDuration;
        private long _duration;

        #region properties
        /// <summary>
        /// the surfaces number 
        /// </summary>
        public int SurfaceNum
        {
            get { return _surfacesNum; }
        }

        /// <summary>
        /// 
        /// </summary>
        public System.Windows.Size Resolution
        {
            get
            {
                return _resolution;
            }
            internal set { _resolution = value; }
        }
        private System.Windows.Size _resolution = System.Windows.Size.Empty;

        /// <summary>
        /// 
        /// </summary>
        public System.Windows.Size AspectRatio
        {
            get
            {
                return _aspectRatio;
            }
            internal set
            {
                _aspectRatio = value;
            }
        }
        private System.Windows.Size _aspectRatio = System.Windows.Size.Empty;
        /// <summary>
        /// 每帧转换为100纳秒的间隔值
        /// </summary>
        public long FrameDuration 
        {
            get
            {
                return _frameDuration;
            }

            internal set
            {
                _frameDuration = value;
            }
        }
        /// <summary>
        /// 总播放长度，单位：100纳秒
        /// </summary>
        public long Duration
        {
            get
            {
                return _duration;
            }

            internal set
            {
                _duration = value;
            }
        }
        #endregion

        #region constructor or destructor
        /// <summary>
        /// Creates a Bgra32 bitmap at 96 dpi and keeps it, so UpdateBitmap also writes each frame
        /// into it on its dispatcher.
        /// </summary>
        public WriteableBitmap CreateWBitmap(System.Windows.Size size)
        {
            int width = (int)size.Width;
            int height = (int)size.Height;
            WriteableBitmap bitmapSource = new WriteableBitmap(width, height, 96, 96, System.Windows.Media.PixelFormats.Bgra32, null);
            this._wBitmap = bitmapSource;
            return bitmapSource;
        }

        public InteropBitmap CreateBitmap(System.Windows.Size size)
        {
            try
            {
                int width = (int)size.Width;
                int height = (int)size.Height;

                // Four bytes per Bgra32 pixel, so 1920x1080 needs 1920*1080*4 = 8,294,400 bytes.
                _bufferSize = (uint)(width * height * System.Windows.Media.PixelFormats.Bgra32.BitsPerPixel / 8);
                InteropBitmap bitmapSouce = null;

                lock (this._lockBuffer)
                {
                    // Creates a memory section of _bufferSize bytes, maps a view for UpdateBitmap
                    // to copy into, and wraps the same section as an InteropBitmap with a stride
                    // of width*4 bytes.
                    _fileMappingHandle = CreateFileMapping(new IntPtr(-1), IntPtr.Zero, 0x04, 0, _bufferSize, null);
                    _bufferHandle = MapViewOfFile(_fileMappingHandle, 0xf001f, 0, 0, _bufferSize);

                    bitmapSouce = System.Windows.Interop.Imaging.CreateBitmapSourceFromMemorySection(_fileMappingHandle,
                        width, height, System.Windows.Media.PixelFormats.Bgra32,
                        width * System.Windows.Media.PixelFormats.Bgra32.BitsPerPixel / 8, 0) as InteropBitmap;
                }

                return bitmapSouce;
            }
            catch
            {
                // Any failure returns null instead of throwing.
                return null;
            }
        }

        public bool UpdateBitmap(IntPtr buffer, int bufferLen)
        {
            lock (this._lockBuffer)
            {
                try
                {
                    // A frame larger than the section is not copied but the call still returns
                    // true; after CloseBitmap the size is 0, so no positive-length frame is
                    // copied.
                    if (bufferLen <= _bufferSize)
                    {
                        PresentHelper.CopyMemory(_bufferHandle, buffer, bufferLen);
                    }

                    if (_wBitmap != null)
                    {
                        // The write is posted to the bitmap's dispatcher and reads from buffer
                        // later, so the caller's buffer must still hold the frame when that posted
                        // action runs.
                        _wBitmap.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            _wBitmap.Lock();
                            _wBitmap.WritePixels(new Int32Rect(0, 0, (int)_wBitmap.Width, (int)_wBitmap.Height),
                                buffer, bufferLen, _wBitmap.BackBufferStride);
                            _wBitmap.Unlock();
                        }));
                    }
                    return true;
                }
                catch
                {

                }
            }

            // False is returned only when an exception was thrown.
            return false;
        }

        public void CloseBitmap()
        {
            lock (this._lockBuffer)
            {
                if (_bufferHandle != IntPtr.Zero)
                {
                    // The view is unmapped before the mapping handle is closed, and each handle is
                    // zeroed so a repeated call does nothing.
                    UnmapViewOfFile(_bufferHandle);
                    _bufferHandle = System.IntPtr.Zero;
                }

                if (_fileMappingHandle != IntPtr.Zero)
                {
                    CloseHandle(_fileMappingHandle);
                    _fileMappingHandle = System.IntPtr.Zero;
                }

                _bufferSize = 0;
                if (_wBitmap != null)
                    this._wBitmap = null;
            }
        }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="num">Surfaces的个数</param>
        public PresentHelper(int num)
        {
            // All surfaces start free on the stack, and the event starts signalled.
            _surfaces = new Stack<SurfaceInfo>();
            for (int i = 0; i < num; i++)
            {
                _surfaces.Push(new SurfaceInfo());
            }
            _surfacesNum = _surfaces.Count;
            _event = new AutoResetEvent(true);
        }

        /// <summary>
        /// 初始化surfaces
        /// </summary>
        /// <param name="surfaces"></param>
        public void Initialize(IntPtr[] surfaces)
        {
            // The array length must equal the surface count; handles are assigned in stack order,
            // top first, so surfaces[0] goes to the last surface pushed.
            if (surfaces.Length != _surfaces.Count)
                throw new ArgumentException("surface num invalid!");

            int index = 0;
            foreach (var item in this._surfaces)
            {
                item.Surface = surfaces[index];
                index++;
            }
        } 
        #endregion

        #region Release
        /// <summary>
        /// Release tells the helper that there are no surfaces being worked 
        /// on, so all surfaces can be returned to the caller.  This should 
        ///  only be called when our worker thread is no longer running.
        /// </summary>
        public void Release()
        {
            var surfaceCount = 0;
            lock (_surfaces)
            {
                surfaceCount = _surfaces.Count;
                if (surfaceCount != _surfacesNum)
                {
                    _event.Reset();
                }
            }

            // Blocks until every surface is back on the stack; each wake rechecks the count under
            // the lock and resets the event if some are still out. Only UnLockRender signals the
            // event.
            while (surfaceCount != _surfacesNum)
            {
                _event.WaitOne();

                lock (_surfaces)
                {
                    surfaceCount = _surfaces.Count;
                    if (surfaceCount != _surfacesNum)
                    {
                        _event.Reset();
                    }
                }
            }


            // Each surface releases its COM pointer and returns to the presented state.
            foreach (SurfaceInfo s in _surfaces)
            {
                s.Reset();
            }
        }

        #endregion

        #region RaiseImageUpdated
        protected void InvokeImageUpdated()
        {
            // ImageUpdated is a public delegate field, not an event, so any caller can replace the
            // whole handler list by assigning it.
            ImageUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised when an image present result property has been changed.
        /// </summary>
        public EventHandler ImageUpdated;
        #endregion

        #region LockPresent / UnLockPresent
        /// <summary>
        /// Called before we start to modify our SB.  If there is no surface
        /// in the stack, then we block until one is returned.
        /// </summary>
        public SurfaceInfo LockPresent()
        {
            // Pops a free surface or blocks until one is pushed back; the wake is followed by a
            // locked recheck because another caller may take the surface first.
            SurfaceInfo info = null;
            bool mustWait = false;
            lock (_surfaces)
            {
                if (_surfaces.Count == 0)
                {
                    mustWait = true;
                    _event.Reset();
                }
                else
                {
                    info = _surfaces.Pop();
                }
            }

            while (mustWait)
            {
                _event.WaitOne();
                mustWait = false;

                lock (_surfaces)
                {
                    if (_surfaces.Count == 0)
                    {
                        mustWait = true;
                        _event.Reset();
                    }
                    else
                    {
                        info = _surfaces.Pop();
                    }
                }
            }

            return info;
        }

        /// <summary>
        /// Indicates that we have finished modifying our SB (by ColorConvert),
        /// and that we can put our SB back in our stack. 
        /// </summary>
        public void UnLockPresent(SurfaceInfo info)
        {
            if (info == null)
                return;

            // Marks the surface as not presented and returns it without signalling the event;
            // ImageUpdated is raised after the lock is released.
            info.IsPresented = false;
            lock (_surfaces)
            {
                _surfaces.Push(info);
            }

            InvokeImageUpdated();
        }
        #endregion

        #region LockRender/UnLockRender

        /// <summary>
        /// Non-blocking counterpart of LockPresent: returns null at once when no surface is free.
        /// </summary>
        public SurfaceInfo LockRender()
        {
            SurfaceInfo info = null;
            bool isEmpty = false;
            lock (_surfaces)
            {
                if (_surfaces.Count == 0)
                {
                    isEmpty = true;
                }
                else
                {
                    info = _surfaces.Pop();
                }
            }

            if (isEmpty)
                return null;

            return info;
        }

        /// <summary>
        /// Indicates that the specified surface is ready to be presented.
        /// Called by Present thread after it has finished modifying the SB.
        /// </summary>
        public void UnLockRender(SurfaceInfo info)
        {
            if (info == null)
                return;

            // Marks the surface presented, returns it and sets the event inside the same lock,
            // waking a blocked LockPresent or Release.
            info.IsPresented = true;
            lock (_surfaces)
            {
                _surfaces.Push(info);
                _event.Set();
            }
        }
        #endregion
    }

    /// <summary>
    /// surface
    /// </summary>
    public class SurfaceInfo
    {
        /// <summary>
        /// Presentation time stamp carried with the surface; nothing shown here reads it.
        /// </summary>
        public long Pts { get; set; }

        #region private fields
        private IntPtr _surface = IntPtr.Zero;
        /// <summary>
        /// A surface starts, and after Reset returns to, the presented state.
        /// </summary>
        private bool _isPresented = true;
        #endregion

        #region properties
        public IntPtr Surface
        {
            get
            {
                return _surface;
            }

            set
            {
                _surface = value;
            }
        }

        public bool IsPresented
        {
            get
            {
                return _isPresented;
            }

            set
            {
                _isPresented = value;
            }
        }       
        #endregion

        #region Reset
        /// <summary>
        /// Release any resources we current hold.  This releases our COM
        /// reference, if any.
        /// </summary>
        public void Reset()
        {
            // Release our reference from the surface we got from the renderer
            if (_surface != IntPtr.Zero)
            {
                Marshal.Release(_surface);
                _surface = IntPtr.Zero;
            }

            _isPresented = true;
        }
        #endregion
    }
    #endregion

}
