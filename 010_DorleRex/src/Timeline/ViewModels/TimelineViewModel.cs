/*
 * Runs an editing timeline of four tracks (video, audio, subtitle, zoom) on top of the file
 * playback controller taken from the main window. Loading the view attaches event helpers and
 * scroll, size and controller listeners, and unloading detaches them and frees the thumbnail
 * grabber. Player position changes flow into CurrentTime as frame counts, while changes to
 * CurrentTime seek the player; the static _playingSeek flag and isSetTime keep the two directions
 * from feeding each other. Zoom is stored as a base-2 exponent in ZoomBarValue, turned into the
 * Zoom scale and held at or above MinZoom. Thumbnails are requested for the visible span of each
 * trim item through a shared frame manager, and project data is copied between serializable
 * effects and track items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;
using MANAGED_VIDEO_LIB_INTEROP;
using Microsoft.Toolkit.Uwp.Notifications;
using DorleRex.Controls;
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.Resources;
using DorleRex.Thumbnails;
using DorleRex.Timeline.Helper;
using DorleRex.Timeline.View;
using DorleRex.Utils;
using DorleRex.ViewModels;
using Strings = DorleRex.Resources.Strings;

namespace DorleRex.Timeline.ViewModels
{
    public class TimelineViewModel : ViewModeBase
    {
        #region Members
        /// <summary>
        /// Backing field of TimelineEventHelper; created in OnTimelineLoaded and cleared in
        /// OnTimelineUnLoaded, so code that uses it directly only works while the view is loaded.
        /// </summary>
        private TimelineEventHelper  _tlEventHelper;
        /// <summary>
        /// Helper for the time bar, attached to the element named "TimeBarContainer" on load and
        /// detached on unload.
        /// </summary>
        internal TimeBarEventHelper _tbHelper;
        /// <summary>
        /// The loaded timeline control; several commands cast it to EditTimeline to change cursors,
        /// and it is null after unload.
        /// </summary>
        private FrameworkElement timelineCtrl;
        /// <summary>
        /// Scroll viewer of the content tracks; its horizontal offset and viewport width decide
        /// which time span gets thumbnails.
        /// </summary>
        private ScrollViewer _timelineScrollViewer = null;
        /// <summary>
        /// Grabber made on first need in GetTimelineThumbnails for the current item's file;
        /// ReleaseTimelineThumbnailGrabber drops it on unload, on Reset and when the resolution
        /// changes.
        /// </summary>
        private FrameGrabber _timelineThumbnailGrabber;
        /// <summary>
        /// UI width of one thumbnail once it is scaled to a 40 pixel height; for a 320x180 target
        /// it is 320 * 40 / 180, about 71.1.
        /// </summary>
        private double _tlFillWidth = 0;
        private long _imageCount = 0;
        /// <summary>
        /// Target thumbnail size, built only when a "Resolution" change arrives; until then
        /// GetTimelineThumbnails returns at once.
        /// </summary>
        private AssetFrame _aspectFrame;
        /// <summary>
        /// True while CurrentTime is being set from the player position, so OnCurrentTimeChanged
        /// does not seek the player back. It is static and so shared by every instance.
        /// </summary>
        private static bool _playingSeek = false;
        /// <summary>
        /// Time at the middle of the viewport, taken in OnCoerceZoom before the zoom changes, so
        /// OnZoomChanged can scroll that time back into view.
        /// </summary>
        private long viewTime;
        /// <summary>
        /// Set only during InitZoomRatio, so the zoom change there keeps the view centered.
        /// </summary>
        private bool isInitZoom = false;
        /// <summary>
        /// Whether the time cursor was inside the viewport just before a zoom change; set in
        /// OnCoerceZoom and read in OnZoomChanged.
        /// </summary>
        private bool isTimeCursorVisible = false;
        /// <summary>
        /// Set from outside this class while the zoom is being slid; OnZoomChanged then uses
        /// isKeepTimeCursorMiddle to pick between centering and keeping viewTime.
        /// </summary>
        internal bool isSlidingZoom = false;
        internal bool isKeepTimeCursorMiddle = false;
        /// <summary>
        /// Stops the UI event helpers from being attached twice, and lets unload detach only after
        /// a load.
        /// </summary>
        private bool _isLoaded = false;
        private FilePlaybackController playbackController;
        /// <summary>
        /// Relative path pieces of the thumbnail cache folder under local application data; the
        /// folder is deleted when the resolution changes.
        /// </summary>
        private const string AppFolder = "Ellemex" + "\\" + "DorleRex";
        private const string CacheFolder = "Cache";
        /// <summary>
        /// Declared before AppDataCacheFolder, and static fields initialize in text order, so this
        /// value is already set when the cache path is combined.
        /// </summary>
        private static string sysLocalDataFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// Set by Reset; the next "Duration" notification keeps the freshly computed zoom bar,
        /// seeds an empty video track and then clears the flag.
        /// </summary>
        private bool isInitializing = false;
        /// <summary>
        /// Timer that adds subtitle items in batches; null when no incremental load is running.
        /// </summary>
        private DispatcherTimer loadSubtitleTimer;
        /// <summary>
        /// Checked for each item inside the timer tick so a stop request ends the current batch
        /// early.
        /// </summary>
        private bool isStopLoadSubtitle;
        /// <summary>
        /// Pixel width asked for each thumbnail; the height comes from the video resolution and
        /// pixel aspect ratio.
        /// </summary>
        private int ThumbnailWidth = 320;
        #endregion
        #region Constructors
        /// <summary>
        /// Requires Application.Current.MainWindow to be a MainWindow with a
        /// VideoPlaybackViewModel; the cast is not checked.
        /// </summary>
        public TimelineViewModel()
        {
            var mainWindow = Application.Current.MainWindow as MainWindow;
            playbackController = mainWindow.VideoPlaybackViewModel.CurrentPlaybackController;
            videoTrack = new VideoTrack(playbackController,this);
            audioTrack = new AudioTrack(playbackController, this);
            subtitleTrack = new SubtitleTrack(playbackController, this);
            zoomTrack = new ZoomTrack(playbackController, this);
            // The order of Tracks sets the order used by ClearAllSelectors, UnSelectOtherTrack and
            // the FirstOrDefault lookup in DeleteCommand, where the video track is looked at
            // first.
            Tracks.Add(videoTrack);
            Tracks.Add(audioTrack);
            Tracks.Add(subtitleTrack);
            Tracks.Add(zoomTrack);            
        }
        #endregion
        #region Properties
        /// <summary>
        /// Full path of the thumbnail cache under the local application data folder.
        /// </summary>
        private static string AppDataCacheFolder = Path.Combine(sysLocalDataFolder, AppFolder, CacheFolder);

        /// <summary>
        /// Public list of all four tracks, filled once in the constructor.
        /// </summary>
        public List<Track> Tracks = new List<Track>();
        private VideoTrack videoTrack;
        public VideoTrack VideoTrack 
        {
            get
            {
                return videoTrack;
            }
        }
        private AudioTrack audioTrack;
        public AudioTrack AudioTrack 
        {
            get
            {
                return audioTrack;
            }
        }
        private SubtitleTrack subtitleTrack;
        public SubtitleTrack SubtitleTrack
        {
            get
            {
                return subtitleTrack;
            }
        }

        private ZoomTrack zoomTrack;
        public ZoomTrack ZoomTrack
        {
            get
            {
                return zoomTrack;
            }
        }

        /// <summary>
        /// The track that add and edit actions aim at; UpdateTrackVisible sets it from the edit
        /// mode.
        /// </summary>
        private Track currentEditTrack;
        public Track CurrentEditTrack
        {
            get
            {
                return currentEditTrack;
            }
            // Also raises AddButtonToolTip, because that text is worked out from this value.
            set
            {
                if(value != currentEditTrack)
                {
                    currentEditTrack = value;
                    OnPropertyChanged("CurrentEditTrack");
                    OnPropertyChanged("AddButtonToolTip");
                }
                    
            }
        }

        /// <summary>
        /// No change notification is raised; readers get the last width computed by
        /// GetTimelineThumbnails.
        /// </summary>
        public double TimelineFillWidth
        {
            get
            {
                return _tlFillWidth;
            }
        }
        public long TimelineImageCount
        {
            get
            {
                return _imageCount;
            }
        }
        public FilePlaybackController PlaybackController
        {
            get
            {
                return playbackController;
            }
        }
        /// <summary>
        /// Static, so every instance shares the latest resolution; set on load and on each
        /// "Resolution" change.
        /// </summary>
        public static double ResolutionWidth { get; set; }
        public static double ResolutionHeight { get; set; }
        /// <summary>
        /// Computed on each read; UpdateAddTooltip raises its change so bindings read it again.
        /// </summary>
        public bool IsShowAddZoomTooltip
        {
            get
            {
                var mainWindow = Application.Current.MainWindow as MainWindow;
                return mainWindow.VideoPlaybackViewModel.CurrentEditMode == EditModes.Zoom && ZoomTrack.NoItem;
            }
        }
        /// <summary>
        /// Any track other than the subtitle track, including null or the audio track, gets the
        /// zoom text.
        /// </summary>
        public string AddButtonToolTip
        {
            get
            {
                if (CurrentEditTrack is SubtitleTrack)
                {
                    return Resources.Strings.IDS_ADD_SUBTITLE;
                }
                else
                {
                    return Resources.Strings.IDS_ADD_ZOOM;
                }
            }
        }

        private bool isSnapped;
        public bool IsSnapped
        {
            get
            {
                return isSnapped;
            }
            set
            {
                if(isSnapped != value)
                {
                    isSnapped = value;
                    OnPropertyChanged("IsSnapped");
                }
            }
        }
        /// <summary>
        /// The setter raises the change even when the same helper is assigned again.
        /// </summary>
        public TimelineEventHelper TimelineEventHelper {
            get {
                return _tlEventHelper;
            }
            set {
                _tlEventHelper = value;
                OnPropertyChanged("TimelineEventHelper");
            }
        }

        private long _durationWithInvisibleItems = 0;
        /// <summary>
        /// Duration of the media as a frame count, set from the "Duration" notification and reset
        /// to zero by Reset.
        /// </summary>
        public long DurationWithInvisilbleItems
        {
            get
            {
                return _durationWithInvisibleItems;
            }
            private set
            {
                if(_durationWithInvisibleItems != value)
                {
                    _durationWithInvisibleItems = value;
                    OnPropertyChanged("DurationWithInvisilbleItems");
                }
            }

        }

        /// <summary>
        /// Zoom factor wanted at start; InitZoomRatio turns it into a zoom bar exponent.
        /// </summary>
        private double _zoomRatio;
        public double ZoomRatio
        {
            get
            {
                return _zoomRatio;
            }
            set
            {
                if(_zoomRatio != value)
                {
                    _zoomRatio = value;
                    OnPropertyChanged("ZoomRatio");
                }
            }
        }
        #region Drag
        public bool isShowDraggingShadow = false;
        #endregion

        private bool isAddingVisualItem = false;
        /// <summary>
        /// For a ratio in (0, 1] the bar value is its base-2 logarithm, so 0.25 gives -2 and then
        /// Zoom 2^-2 = 0.25. Any other ratio, zero included, gives one step above MinZoom and then
        /// asks the event helper to zoom to fit, which needs the helper to exist. isInitZoom is set
        /// around the change so OnZoomChanged keeps the view centered.
        /// </summary>
        internal void InitZoomRatio()
        {
            isInitZoom = true;
            if(ZoomRatio>0 && ZoomRatio <= 1)
            {
                ZoomBarValue = Math.Log(ZoomRatio, 2);
            }
            else
            {
                ZoomBarValue = MinZoom+1;
                TimelineEventHelper.ZoomToView();
            }
            isInitZoom = false;
        }
        /// <summary>
        /// Raises no change notification; it is written when a seek happens during trimming or
        /// adding.
        /// </summary>
        public TimeSpan LastPosition
        {
            get
            {
                return lastPosition;
            }
            set {
                if(lastPosition != value)
                {
                    lastPosition = value;
                }
            }
          }
        /// <summary>
        /// Returned in ticks of the controller duration, not in frames, while CurrentTime holds
        /// frames.
        /// </summary>
        public long Duration
        {
            get
            {
                return playbackController.Duration.Ticks;
            }
        }
        public double FrameRate
        {
            get
            {
                return playbackController.FrameRate;
            }
        }

        /// <summary>
        /// Raises the change only when the value actually differs.
        /// </summary>
        public bool IsShowDraggingShadow
        {
            get
            {
                return isShowDraggingShadow;
            }
            set {
                if(isShowDraggingShadow != value)
                {
                    isShowDraggingShadow = value;
                    OnPropertyChanged("IsShowDraggingShadow");
                }
            }
        }
        public bool IsAddingVisualItem
        {
            get { return isAddingVisualItem; }
            set
            {
                if (isAddingVisualItem != value)
                {
                    isAddingVisualItem = value;
                    OnPropertyChanged("IsAddingVisualItem");

                }
            }
        }

        private bool isShowAddVisualItem = true;
        public bool IsShowAddVisualItem
        {
            get { return isShowAddVisualItem; }
            set
            {
                if (isShowAddVisualItem != value)
                {
                    isShowAddVisualItem = value;
                    OnPropertyChanged("IsShowAddVisualItem");

                }
            }
        }
        /// <summary>
        /// Computed on each read like IsShowAddZoomTooltip and refreshed through UpdateAddTooltip.
        /// </summary>
        public bool IsShowAddSubtitleTooltip
        {
            get
            {
                var mainWindow = Application.Current.MainWindow as MainWindow;
                return mainWindow.VideoPlaybackViewModel.CurrentEditMode == EditModes.Subtitle && SubtitleTrack.NoItem;
            }
        }

        private ViewSubtitleLanguage viewSubtitlelanguage;
        public ViewSubtitleLanguage ViewSubtitleLanguage
        {
            get
            {
                return viewSubtitlelanguage;
            }
            set
            {
                if(viewSubtitlelanguage != value)
                {
                    viewSubtitlelanguage = value;
                    OnPropertyChanged("ViewSubtitleLanguage");
                }
            }
        }

        #endregion


        #region Commands
        /// <summary>
        /// Each read gives a new command object that calls OnTimelineLoaded with the command
        /// parameter as sender.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnTimelineLoaded);
            }
        }

        public ICommand UnLoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnTimelineUnLoaded);
            }
        }
        #endregion

        #region Command Handles
        /// <summary>
        /// The sender must be the timeline control. Reset runs on every load, before the _isLoaded
        /// guard, so a reload always begins from a cleared timeline. The controls are looked up by
        /// name: "TimeBarContainer" and "Timeline_ContentTracks" through FindName, and the scroll
        /// viewer through FindChildByName.
        /// </summary>
        public void OnTimelineLoaded(object sender)
        {
            Reset();
            FrameworkElement ctrl = sender as FrameworkElement;
            
            timelineCtrl = ctrl;
            if (ctrl != null && !_isLoaded)
            {
                _isLoaded = true;
                TimelineEventHelper = new TimelineEventHelper(sender as FrameworkElement, this);
                _tbHelper = new TimeBarEventHelper(ctrl.FindName("TimeBarContainer") as FrameworkElement, this);
                TimelineEventHelper.AttachUIEvent(ctrl);
                _tbHelper.AttachUIEvent(ctrl.FindName("TimeBarContainer") as FrameworkElement);
                _timelineScrollViewer = ctrl.FindChildByName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
                if (_timelineScrollViewer != null)
                    _timelineScrollViewer.ScrollChanged += TimelineViewerScrollChanged;
                FrameworkElement contentTracks = ctrl.FindName("Timeline_ContentTracks") as FrameworkElement;
                if(contentTracks != null)
                {
                    contentTracks.SizeChanged += TimelineScrollViewer_SizeChanged;
                }
            }
            // Subscribed on every call, outside the guard; OnTimelineUnLoaded removes one
            // subscription the same way.
            playbackController.PropertyChanged += PlaybackController_PropertyChanged;
            ResolutionWidth = playbackController.Width;
            ResolutionHeight = playbackController.Height;
            // Clears the shared flag in case a previous view left it set.
            _playingSeek = false;
            subtitleTrack.OnLoad();
        }
        /// <summary>
        /// Detaches the UI helpers only if they were attached, then always unsubscribes from the
        /// controller, stops the subtitle state and frees the thumbnail grabber.
        /// </summary>
        public void OnTimelineUnLoaded(object sender)
        {
            FrameworkElement ctrl = sender as FrameworkElement;
            if (ctrl != null && _isLoaded)
            {
                _isLoaded = false;
                timelineCtrl = null;
                if (_timelineScrollViewer != null)
                {
                    _timelineScrollViewer.ScrollChanged -= TimelineViewerScrollChanged;
                    _timelineScrollViewer = null;
                }
                _timelineScrollViewer = null;
                if (TimelineEventHelper != null) { 
                    TimelineEventHelper.DetachUIEvent(ctrl);
                    TimelineEventHelper = null;
                }
                if(_tbHelper != null)
                {
                    _tbHelper.DetachUIEvent(ctrl.FindName("TimeBarContainer") as FrameworkElement);
                    _tbHelper = null;
                }
            }
            playbackController.PropertyChanged -= PlaybackController_PropertyChanged;

            subtitleTrack.OnUnLoad();
            ReleaseTimelineThumbnailGrabber();
            videoTrack.Reset();
            audioTrack.Reset();
        }
        /// <summary>
        /// A size change of the content tracks rebuilds every thumbnail, because the viewport span
        /// and slot positions may have moved.
        /// </summary>
        private void TimelineScrollViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (playbackController.IsSetupFinished) {
                GetTimelineThumbnails(true);
            }
        }
        /// <summary>
        /// Reacts only to horizontal scrolling with an unchanged viewport width, and loads without
        /// clearing so thumbnails already shown are kept.
        /// </summary>
        private void TimelineViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.HorizontalChange != 0 && e.ViewportWidthChange == 0)
            {
                if (playbackController.IsSetupFinished) {
                    GetTimelineThumbnails(false);
                }

            }
        }
        /// <summary>
        /// Handles three controller properties: Position moves the time cursor, Duration rebuilds
        /// the zoom range and time ticks, and Resolution rebuilds the thumbnail size and cache.
        /// </summary>
        private void PlaybackController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Position")
            {
                // Position updates are ignored while the controller has them turned off, for
                // example during trimming or adding, and while SetCurrentTime is running.
                if (!playbackController.IsUpdatePosition || isSetTime)
                    return;
                {
                    // Marks this CurrentTime change as coming from playback, so
                    // OnCurrentTimeChanged does not seek back to the same place.
                    _playingSeek = true;
                    // The media player position in ticks is turned into a frame count; when a
                    // forced update is pending, the controller's own Position is used instead.
                    long position = RefTime.DurationToFrameCount(playbackController.MediaPlayer.Position.Ticks, FrameRate);
                    if (playbackController.IsForceUpdatePosition)
                        position = RefTime.DurationToFrameCount(playbackController.Position.Ticks, FrameRate);
                    // Scrolls only when the frame actually changes: during playback the timeline
                    // follows the cursor, and otherwise it scrolls just enough to keep the cursor
                    // visible.
                    if (position != CurrentTime)
                    {
                        CurrentTime = position;
                        if(TimelineEventHelper!= null)
                        {
                            if (playbackController.MediaPlayerState == MediaPlayerState.Play)
                            {
                                TimelineEventHelper.ScrollTimelineWhenPlaying();
                            }
                            else
                            {
                                TimelineEventHelper.ScrollKeepTimeCursorVisible();
                            }
                        }
                    }
                    _playingSeek = false;
                }
            }
            else if (e.PropertyName == "Duration")
            {
                // Keeps the zoom bar's distance above MinZoom so the zoom level stays the same
                // relative to the range; with bar -6 and MinZoom -10 the distance is 4, and if
                // MinZoom moves to -12 the bar is set to -8.
                double dur = ZoomBarValue - MinZoom;
                OnPropertyChanged("Duration");
                OnPropertyChanged("FrameRate");
                // Whole seconds are turned into minutes rounded up: 90.7 s becomes 90, then 90000
                // / 60000 = 1.5, then 2, which is shown as "-2".
                int time = (int)Math.Ceiling((int)PlaybackController.Duration.TotalSeconds * 1000 / 60000.0);
                (Application.Current.MainWindow as MainWindow).SubtitleViewModel.PointNumber = ("-" + time).ToString();
                DurationWithInvisilbleItems = RefTime.DurationToFrameCount(playbackController.Duration.Ticks, playbackController.FrameRate);
                UpdateZoombar();
                if (!isInitializing) 
                {
                    ZoomBarValue = MinZoom + dur;
                }
                var editTimeline = timelineCtrl as EditTimeline;
                if (editTimeline != null) {
                    editTimeline.UpdateTimeTickBar();
                }
                // On the first duration after Reset, an empty video track gets one trim item
                // covering the whole media.
                if (VideoTrack.Items.Count == 0 && isInitializing) 
                {
                    VideoTrack.Items.Add(new TrimItem(0, Duration, this));
                }
                isInitializing = false;          

            }
            else if (e.PropertyName == "Resolution")
            {
                ResolutionWidth = playbackController.Width;
                ResolutionHeight = playbackController.Height;
                ReleaseTimelineThumbnailGrabber();
                try
                {
                    if (Directory.Exists(AppDataCacheFolder))
                    {
                        Directory.Delete(AppDataCacheFolder, true);
                    }
                }
                catch (Exception ex)
                {
                    MHStackTrace.Instance.TraceMessage(ex.Message);
                }
                foreach (TrimItem item in VideoTrack.Items)
                {
                    item.ClearThumbnails();
                }
                // Pixel aspect ratio from the player; a zero numerator or denominator leaves the
                // ratio at 1 (square pixels).
                uint paspect_num = playbackController.MediaPlayer.PixelAspectratioNumerator;
                uint paspect_den = playbackController.MediaPlayer.PixelAspectratioDenominator;
                double ratio = 1.0; 
                if(paspect_num > 0 && paspect_den > 0)
                {
                    ratio = (double)paspect_num / paspect_den;          
                }
                     
                int w = this.ThumbnailWidth;
                // Height = width * H / W / pixel ratio. For 1920x1080 with square pixels, 320
                // gives 180; for 1440x1080 with ratio 4/3, 320 * 0.75 = 240, then 240 / 1.333 =
                // 180.
                System.Drawing.Size _wideScaled = new System.Drawing.Size(w, Convert.ToInt32((w/(double)ResolutionWidth * (double)ResolutionHeight) / ratio));
                this._aspectFrame = new AssetFrame(0, _wideScaled, _wideScaled);

                GetTimelineThumbnails(true);
            }
        }
        /// <summary>
        /// Stops the grabber being kept alive, cancels every pending frame task and releases the
        /// grabber on the frame manager's worker. A timeout or failure is only logged, and the
        /// field is cleared either way so the next request makes a new grabber.
        /// </summary>
        private void ReleaseTimelineThumbnailGrabber()
        {
            if (_timelineThumbnailGrabber != null)
            {
                var fileGrabber = _timelineThumbnailGrabber as MediaFileGrabber;
                if (fileGrabber != null)
                {
                    fileGrabber.KeepAlive = false;
                    MHStackTrace.Instance.TraceMessage($"ReleaseTimelineThumbnailGrabber begin. file={fileGrabber.FileName}");
                }
                FrameManager.Instance.CancelAllTask();
                if(fileGrabber!= null && ! FrameManager.Instance.ReleaseGrabberOnWorker(fileGrabber))
                {
                    MHStackTrace.Instance.TraceMessage($"ReleaseTimelineThumbnailGrabber timeout or failed.");
                }
                _timelineThumbnailGrabber = null;
            }
        }
        /// <summary>
        /// Frame count held before the latest CurrentTime change, stored by OnCurrentTimeChanged.
        /// </summary>
        internal long preCurrentTime = -1;
        /// <summary>
        /// Requests thumbnails for the part of each trim item inside the viewport, spaced one
        /// thumbnail width apart. bClear rebuilds them, limited to updateVideoItems when that list
        /// is given; without bClear, slots that already hold an image are skipped. The work is
        /// queued on the dispatcher, so it reads the zoom, offsets and items as they are when it
        /// runs.
        /// </summary>
        public void GetTimelineThumbnails(bool bClear, List<TrimItem> updateVideoItems = null)
        {

            // Nothing can be placed before the view is loaded or before a "Resolution" change has
            // set the thumbnail size.
            if (TimelineEventHelper == null)
            {
                return;
            }
            if (_aspectFrame == null)    
            {
                return;
            }

            _tlFillWidth = _aspectFrame.TargetSize.Width * (40.0 / _aspectFrame.TargetSize.Height);
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => {
                if (bClear)
                {
                    if(updateVideoItems==null)
                    {
                        // A full clear also cancels the frame requests still queued for old slots.
                        FrameManager.Instance.CancelAllTask();
                        foreach (TrimItem item in VideoTrack.Items)
                        {
                            item.ClearThumbnails();
                        }
                    }
                    else
                    {
                        foreach(TrimItem item in updateVideoItems)
                        {
                           item.ClearThumbnails();
                        }
                    }
                    
                }
                // Checked again inside the queued action, since the view may have unloaded in the
                // meantime.
                if (_timelineScrollViewer == null || _aspectFrame == null)
                    return;

                // interTime is the timeline span one thumbnail covers at this zoom, and the start
                // and end times are the viewport edges snapped to rounded widths.
                long interTime = TimeLineConstant.ConvertUIWidthToTime(Zoom, _tlFillWidth);
                // Current OffsetX of timelien scrollviewer
                double curUIOffsetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, _timelineScrollViewer.HorizontalOffset);
                long curStartTime = TimeLineConstant.ConvertUIWidthToTime(Zoom, curUIOffsetX);
                double curUIEndOffsetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, _timelineScrollViewer.HorizontalOffset + _timelineScrollViewer.ViewportWidth);
                long curEndTime = TimeLineConstant.ConvertUIWidthToTime(Zoom, curUIEndOffsetX);

          
                try {
                    // The grabber is made on first use for the current item's local file and skips
                    // black frames; a failure is only logged.
                    if (_timelineThumbnailGrabber == null)
                    {
						_timelineThumbnailGrabber = new MediaFileGrabber(playbackController.CurrentItem.Uri.LocalPath);
                        _timelineThumbnailGrabber.IsSkipBlackFrame = true;
                    }
				}
				catch
				{
                    MHStackTrace.Instance.TraceMessage("Failed to create MediaFileGrabber");
                } 
                // At least one frame per slot, so the index division and the slot loop always make
                // progress.
                if (interTime <= 0) {
                    interTime = 1;
                }                    
                {
                    foreach (TrimItem item in this.videoTrack.Items)
                    {
                        if(updateVideoItems!=null)
                        {
                            if (!updateVideoItems.Contains(item))
                                continue;
                        }             
                        long trimItemStartTime = item.StartTimeFrame;
                        long trimItemEndTime = item.EndTimeFrame;
                        // Items wholly before or after the viewport get no new thumbnails.
                        if (trimItemEndTime <= curStartTime || trimItemStartTime >= curEndTime) {
                            continue;
                        }
                        // Integer division finds the slot at the viewport start, then steps back
                        // one slot. With viewport start 1000, item start 200 and interTime 100,
                        // the index is 800 / 100 - 1 = 7, the slot at 900. When the item begins
                        // inside the viewport the value is negative and becomes 0.
                        var index = Convert.ToInt32((curStartTime - trimItemStartTime) / interTime) - 1;
                        if(index <0)
                        {
                            index = 0;
                        }
                        // Stops at the first slot past the item end or past the viewport end.
                        for (int m = index; ; m++)
                        {
                            long thumbnailTime = trimItemStartTime + m * interTime;
                            if (thumbnailTime > trimItemEndTime || thumbnailTime > curEndTime) {
                                break;
                            }

                            // Only slots from one interval before the viewport start are
                            // requested; in the example above, 900 >= 1000 - 100 passes.
                            if (thumbnailTime >= curStartTime - interTime) {
                                // The value changes from a frame count to ticks here, so it can be
                                // compared with Duration and used for the grabber.
                                thumbnailTime = RefTime.FrameCountToDuration(thumbnailTime, FrameRate);
                                if (thumbnailTime >= this.Duration) {
                                    break;
                                }
                                // Without a clear, a slot whose frame matches on start and
                                // duration and already has an image is left alone.
                                if (!bClear && item.TimelineFrames.Any(p => p.StartTimeFrame == trimItemStartTime + m * interTime && p.Duration == interTime && p.ImageSource != null))
                                {
                                    continue;
                                }
                                try
                                {
                                    System.Drawing.Size wSize = new System.Drawing.Size(this._aspectFrame.TargetSize.Width, this._aspectFrame.TargetSize.Height);
                                    FrameWithIndex frame = new FrameWithIndex(this, m, null, RefTime.FrameCountToDuration(trimItemStartTime + m * interTime, FrameRate), RefTime.FrameCountToDuration(interTime, FrameRate), item);
                                    //Need convert Grabber start time to file start time
                                    thumbnailTime = item.StartTimeInFile -  item.StartTime + thumbnailTime;
                                    AssetFrame aframe = new AssetFrame(thumbnailTime, wSize, wSize);
                                    frame.AttachAssetFrame(aframe);
                                    // The request is only queued here; the image reaches the frame
                                    // later through the attached asset frame.
                                    FrameManager.Instance.RetrieveFrame(_timelineThumbnailGrabber, aframe);
                                    item.TimelineFrames.Add(frame);
								}
								catch 
								{
                                    MHStackTrace.Instance.TraceMessage("Failed to RetrieveFrame");

                                }
							}
                        }

                        // Runs for every visible item, even when no new slot was added.
                        item.UpdateTimelineFrames();
                    }
                }
            }));
        }
        #endregion

        #region Zoom
        #region ZoomRatio
        /// <summary>
        /// Scale used by the TimeLineConstant conversions between time and UI width; it is normally
        /// set only through ZoomBarValue as 2^ZoomBarValue.
        /// </summary>
        public double Zoom
        {
            get {
                return (double)GetValue(ZoomProperty); }
            set {
                SetValue(ZoomProperty, value); }
        }



        /// <summary>
        /// Default 2^-15. The coerce callback runs first and records the scroll state, then the
        /// changed callback scrolls to match it.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty =
            DependencyProperty.Register(
            "Zoom",
            typeof(double),
            typeof(TimelineViewModel),
            new UIPropertyMetadata(1.0 / Math.Pow(2, 15), OnZoomChanged, OnCoerceZoom));

        /// <summary>
        /// Picks how to scroll after a zoom change: centered while InitZoomRatio runs, a slider
        /// choice while sliding, and otherwise centered only when the cursor was visible before the
        /// change, else keeping viewTime in view. Subtitle layout is updated even when no event
        /// helper exists.
        /// </summary>
        private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimelineViewModel _this = d as TimelineViewModel;
            if (_this != null)
            {
                if (_this.TimelineEventHelper  != null)
                    if (_this.isInitZoom)
                    {
                        _this.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                    }
                    else if (_this.isSlidingZoom)
                    {
                        if (_this.isKeepTimeCursorMiddle)
                        {
                            _this.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                        }
                        else
                        {
                            _this.TimelineEventHelper.ScrollKeepView(_this.viewTime);
                        }
                    }
                    else {
                       
                       if (_this.isTimeCursorVisible)
                        {
                            _this.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                        }
                        else
                        {
                            _this.TimelineEventHelper.ScrollKeepView(_this.viewTime);
                        }  
                    }
                _this.UpdateAllSubtitleLayout();
            }
        }

        /// <summary>
        /// Every item on the subtitle track is cast to SubtitleItem and laid out again at the new
        /// zoom.
        /// </summary>
        private void UpdateAllSubtitleLayout()
        {
            foreach (VisualItem item in this.SubtitleTrack.Items)
            {
                var sunItem = item as SubtitleItem;
                sunItem.UpdateLayout();
            }
        }
        /// <summary>
        /// Runs while Zoom still holds the old value, so viewTime is the time under the old
        /// viewport middle and the visibility check uses the old scale. The value itself is never
        /// changed.
        /// </summary>
        private static object OnCoerceZoom(DependencyObject d, object baseValue)
        {
            TimelineViewModel _this = d as TimelineViewModel;
            if (_this != null)
            {
                _this.isTimeCursorVisible = false;
                if (_this.timelineCtrl!= null) {
                    var timelineScrollViewer = _this.timelineCtrl.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
                    if (timelineScrollViewer != null)
                    {
                        double curUIOffsetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(_this.Zoom, timelineScrollViewer.HorizontalOffset + timelineScrollViewer.ViewportWidth/2);
                        _this.viewTime = TimeLineConstant.ConvertUIWidthToTime(_this.Zoom,curUIOffsetX);
                    _this.isTimeCursorVisible = _this.DetectTimeCursorVisible();
                    }
                }
            }
            return baseValue;
        }
        /// <summary>
        /// Needs the event helper, so only valid while the view is loaded.
        /// </summary>
        public void UpdateZoombar()
        {
            TimelineEventHelper.UpdateZoomBar();
        }

        /// <summary>
        /// Needs timelineCtrl to be set; both viewport edges count as visible.
        /// </summary>
        internal bool DetectTimeCursorVisible()
        {
            var timelineScrollViewer = timelineCtrl.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;

            if (timelineScrollViewer != null)
            {
                double curUIOffsetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, timelineScrollViewer.HorizontalOffset);
                long curStartTime = TimeLineConstant.ConvertUIWidthToTime(Zoom, curUIOffsetX);

                double curUIEndOffsetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, timelineScrollViewer.HorizontalOffset + timelineScrollViewer.ViewportWidth);
                long curEndTime = TimeLineConstant.ConvertUIWidthToTime(Zoom, curUIEndOffsetX);
                
                if(CurrentTime >= curStartTime && CurrentTime <=curEndTime )
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Steps the exponent up by one and caps it at 0, which is Zoom 1, so -0.5 becomes 0.
        /// </summary>
        public ICommand ZoomInCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => (Duration > 0 && this.ZoomBarValue < 0),
                    ExecuteCallback = a => { this.ZoomBarValue = this.ZoomBarValue + 1 > 0 ? 0 : this.ZoomBarValue + 1; }
                };
            }
        }

        /// <summary>
        /// Steps the exponent down by one and never below MinZoom; with MinZoom -10, -9.4 becomes
        /// -10.
        /// </summary>
        public ICommand ZoomOutCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => (Duration > 0 && this.ZoomBarValue > this.MinZoom),
                    ExecuteCallback = a => { this.ZoomBarValue = this.ZoomBarValue - 1 > this.MinZoom ? this.ZoomBarValue - 1 : this.MinZoom; }
                };
            }
        }

        /// <summary>
        /// Jumps straight to MinZoom, the widest view.
        /// </summary>
        public ICommand ZoomCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a => (Duration > 0 && this.ZoomBarValue != this.MinZoom),
                    ExecuteCallback = a => { this.ZoomBarValue = this.MinZoom; }
                };
            }
        }
        public double ZoomBarValue
        {
            get
            {
                return (double)GetValue(ZoomBarValueProperty);
            }
            set
            {
                SetValue(ZoomBarValueProperty, value);
            }
        }

        /// <summary>
        /// Zoom follows the exponent: -10 gives 2^-10 = 1/1024 and 0 gives 1.
        /// </summary>
        private static void OnZoomBarValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimelineViewModel)d).Zoom = Math.Pow(2, (double)e.NewValue);
        }

        /// <summary>
        /// The default of -1 does not run the change callback, so Zoom keeps its own default until
        /// ZoomBarValue is first set.
        /// </summary>
        public static readonly DependencyProperty ZoomBarValueProperty =
            DependencyProperty.Register("ZoomBarValue", typeof(double), typeof(TimelineViewModel), new FrameworkPropertyMetadata(-1.0, new PropertyChangedCallback(OnZoomBarValueChanged)));
        protected virtual void OnZoomBarValueChanged(DependencyPropertyChangedEventArgs e)
        {
        }
        public double MinZoom
        {
            get
            {
                return (double)GetValue(MinZoomProperty);
            }
            set
            {
                SetValue(MinZoomProperty, value);
            }
        }
        /// <summary>
        /// Raising MinZoom lifts a bar value below it up to the new minimum; lowering MinZoom
        /// leaves the bar alone.
        /// </summary>
        private static void OnMinZoomValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimelineViewModel)d).ZoomBarValue = ((TimelineViewModel)d).ZoomBarValue < (double)e.NewValue ? (double)e.NewValue : ((TimelineViewModel)d).ZoomBarValue;
        }
        public static readonly DependencyProperty MinZoomProperty =
            DependencyProperty.Register("MinZoom", typeof(double), typeof(TimelineViewModel), new FrameworkPropertyMetadata(-10.0, new PropertyChangedCallback(OnMinZoomValueChanged)));
        #endregion
        #region Current Time
        /// <summary>
        /// Cursor position as a frame count. Setting it from outside playback seeks the player
        /// through OnCurrentTimeChanged.
        /// </summary>
        public long CurrentTime
        {
            get { return (long)GetValue(CurrentTimeProperty); }
            internal set { SetValue(CurrentTimeProperty, value); }
        }
        /// <summary>
        /// A change not made by playback is turned into ticks and sent to the player, pausing
        /// playback first.
        /// </summary>
        private static void OnCurrentTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimelineViewModel timelineViewModel = (TimelineViewModel)d;
            timelineViewModel.preCurrentTime = (long)e.OldValue;

            if (!_playingSeek)
            {
                long newValue = RefTime.FrameCountToDuration((long)e.NewValue, ((TimelineViewModel)d).FrameRate);

                if (timelineViewModel.playbackController.MediaPlayerState == MediaPlayerState.Play)
                {
                    timelineViewModel.playbackController.Pause();
                }
                // While trimming or adding, the next position update is forced through, the seek
                // target is stored, and position updates are turned off again so the cursor does
                // not follow the player.
                if (timelineViewModel.IsTrimming || timelineViewModel.IsAddingVisualItem)
                {
                    timelineViewModel.playbackController.IsForceUpdatePosition = true;
                }
                    
                timelineViewModel.playbackController.Position = new TimeSpan(newValue);
                if (timelineViewModel.IsTrimming || timelineViewModel.IsAddingVisualItem)
                {
                    timelineViewModel.LastPosition = new TimeSpan(newValue);
                    timelineViewModel.playbackController.IsUpdatePosition = false;
                    timelineViewModel.playbackController.IsForceUpdatePosition = false;
                }

                // When paused or starting with a selected zoom item on a shown zoom track, the
                // zoom preview is redrawn for the new time.
                if (timelineViewModel.playbackController.MediaPlayerState == MediaPlayerState.Pause || timelineViewModel.playbackController.MediaPlayerState == MediaPlayerState.Starting)
                {
                    var mainWindow = Application.Current.MainWindow as MainWindow;
                    if (mainWindow != null && mainWindow.VideoPlaybackViewModel.PlaybackWindow != null &&
                        timelineViewModel.ZoomTrack.IsShow && timelineViewModel.ZoomTrack.SelectItem != null)
                    {
                        mainWindow.VideoPlaybackViewModel.PlaybackWindow.zoomEditControl.UpdateZoomPreviewImage(timelineViewModel.CurrentTime);
                    }

                }
            }
        }
        /// <summary>
        /// True only during SetCurrentTime, so a Position notification raised by the seek it causes
        /// is ignored.
        /// </summary>
        bool isSetTime = false;
        /// <summary>
        /// Clamps to the last frame of the media; 10 s at 30 fps gives a maximum of 300. Values
        /// below zero are not clamped.
        /// </summary>
        public void SetCurrentTime(long currentTime)
        {
            var maxFrame = RefTime.DurationToFrameCount(Duration, FrameRate);
            if(currentTime> maxFrame)
            {
                currentTime = maxFrame;
            }
            isSetTime = true;
            CurrentTime = currentTime;
            isSetTime = false;
        }    
        private long currentSeekTime;
        /// <summary>
        /// Frame count of the last seek made through Seek.
        /// </summary>
        public long CurrentSeekTime
        {
            get
            {
                return currentSeekTime;
            }
            set {
                if (currentSeekTime != value)
                {
                    currentSeekTime = value;
                    OnPropertyChanged("CurrentSeekTime");
                }
            }

        }
        public static readonly DependencyProperty CurrentTimeProperty =
            DependencyProperty.Register(
            "CurrentTime", typeof(long), typeof(TimelineViewModel),
            new FrameworkPropertyMetadata(0L, OnCurrentTimeChanged));
        #endregion
        #endregion

        #region Timeline Status
        /// <summary>
        /// The change callback calls the event helper without a null check, so this must only
        /// change while the view is loaded.
        /// </summary>
        public bool IsInsertLineVisible
        {
            get { return (bool)GetValue(IsInsertLineVisibleProperty); }
            set { SetValue(IsInsertLineVisibleProperty, value); }
        }

        private static void OnIsInsertLineVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((TimelineViewModel)d).TimelineEventHelper.SetInsertLineVisibility((bool)e.NewValue);
        }

        public static readonly DependencyProperty IsInsertLineVisibleProperty =
            DependencyProperty.Register(
            "IsInsertLineVisible",
            typeof(bool),
            typeof(TimelineViewModel),
            new FrameworkPropertyMetadata(false, OnIsInsertLineVisibleChanged));
        #endregion

        #region Unselect Tracks
        public void ClearAllSelectors()
        {
            foreach (Track track in Tracks)
            {         
               track.ClearAllSelectors();      
            }
        }
        /// <summary>
        /// Tracks are compared by reference; passing null clears every track.
        /// </summary>
        public void UnSelectOtherTrack(Track track)
        {
            foreach (Track t in Tracks)
            {
                if (t != track)
                    t.ClearAllSelectors();
            }
        }
        #endregion

        #region Update
        public void UpdateAddTooltip()
        {
            OnPropertyChanged("IsShowAddSubtitleTooltip");
            OnPropertyChanged("IsShowAddZoomTooltip");
        }

        public void UpdateCurrentTime()
        {
            OnPropertyChanged("CurrentTime");
        }
        #endregion

        #region Timeline Effect
        /// <summary>
        /// Exactly the track matching the edit mode is shown among subtitle, zoom and audio, and
        /// hidden tracks lose their selection. The video track is never hidden. With none shown,
        /// add mode is turned off by clearing the flag and running BeginAddVisualItemCommand, which
        /// restores cursors and position updates.
        /// </summary>
        public void UpdateTrackVisible(EditModes CurrentEditMode)
        {
            this.SubtitleTrack.IsShow = (CurrentEditMode == EditModes.Subtitle);
            if(!SubtitleTrack.IsShow)
            {
                this.SubtitleTrack.ClearAllSelectors();
            }

            this.ZoomTrack.IsShow = (CurrentEditMode == EditModes.Zoom);
            if (!ZoomTrack.IsShow)
            {
                this.ZoomTrack.ClearAllSelectors();
            }
            this.AudioTrack.IsShow = (CurrentEditMode == EditModes.Audio);
            if (!AudioTrack.IsShow)
            {
                this.AudioTrack.ClearAllSelectors();
            }

            if (this.SubtitleTrack.IsShow)
            {
                CurrentEditTrack = this.SubtitleTrack;
            }
            else if (this.ZoomTrack.IsShow)
            {
                CurrentEditTrack = this.ZoomTrack;
            }
            else if(this.AudioTrack.IsShow)
            {
                CurrentEditTrack = this.AudioTrack;
            }
            else
            {
                if(IsAddingVisualItem)
                {
                    IsAddingVisualItem = false;
                    BeginAddVisualItemCommand.Execute(null);
                }
                CurrentEditTrack = null;
            }
        }
        /// <summary>
        /// Saves only zoom items and mouse events; every item on the zoom track is assumed to be a
        /// ZoomItem.
        /// </summary>
        public void SaveTimeline(Project project)
        {
            #region Zoom Items
            project.ZoomItems.Clear();
            foreach (VisualItem item in ZoomTrack.Items)
            {
                var zItem = item as ZoomItem;
                SerializableZoomItem szItem = new SerializableZoomItem();
                szItem.StartTime = zItem.StartTime;
                szItem.EndTime = zItem.EndTime;
                szItem.StartZoomInTime = zItem.StartZoomInTime;
                szItem.EndZoomOutTime = zItem.EndZoomOutTime;
                szItem.ZoomLevel = zItem.ZoomLevel;
                szItem.MousePosition = zItem.MousePosition;
                szItem.OriginalMousePosition = zItem.OriginalMousePosition;
                szItem.IsManualZoom = zItem.IsManualZoom;
                szItem.EndZoomOutScale = zItem.EndZoomOutScale;
                szItem.EndZoomOutpoint = zItem.EndZoomOutpoint;

                project.ZoomItems.Add(szItem);
            }
            var mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow.ZoomViewModel != null && mainWindow.ZoomViewModel.MouseEventInfos != null)
            {
                // Mouse events are matched to the zoom track by OriginalTimeStamp: a match takes
                // the edited TimeStamp, and an event with no match is marked deleted rather than
                // removed.
                foreach (MouseEventInfo mouseInfo in mainWindow.ZoomViewModel.MouseEventInfos)
                {
                    var index = ZoomTrack.MouseEventInfo.FindIndex(item => item.OriginalTimeStamp == mouseInfo.OriginalTimeStamp);
                    if (index >= 0)
                    {
                        mouseInfo.TimeStamp = ZoomTrack.MouseEventInfo.ElementAt(index).TimeStamp;
                    }
                    else
                    {
                        mouseInfo.IsDeleted = true;
                    }
                }
                project.MouseEventInfo = mainWindow.ZoomViewModel.MouseEventInfos;
            }
            #endregion Zoom Items
        }
        /// <summary>
        /// Fills the tracks from saved effects; with null effects only the trace messages are
        /// written. It needs the main window to be a MainWindow with its view models.
        /// </summary>
        public void InitTimelineTracks(TimelineEffects timelineEffects)
        {
            MHStackTrace.Instance.TraceMessage($"Begin InitTimelineTracks");
            if (timelineEffects != null)
            {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                subtitleTrack.TranslatePropertyViewModel.IsSameAsSubtitle = ProjectManager.Instance.NSRProject.IsTranslationStyleSameWithSubtitle;

                #region Video Items  
                if (timelineEffects.VideoObjects != null)
                {
                    VideoTrack.Items.Clear();
                    foreach (VideoObject vo in timelineEffects.VideoObjects)
                    {
                        // The timeline span keeps the length of the file span: start 5 with a file
                        // span of 20 to 50 gives 5 to 35.
                        TrimItem trimItem = new TrimItem((long)vo.StartTime, (long)(vo.StartTime + vo.MediaSpan.end - vo.MediaSpan.start), this);
                        trimItem.StartTimeInFile = (long)vo.MediaSpan.start;
                        trimItem.EndTimeInFile = (long)vo.MediaSpan.end;
                        VideoTrack.Items.Add(trimItem);
                    }
                }
                #endregion

                #region Subtitle Items
                // The first subtitle's style is loaded into the subtitle property view model, and
                // its matched translation into the translate property view model. Positions are
                // numbered from 1, and IsInit stays set while the item's fields are filled.
                if (timelineEffects.SubtitleEffects != null)
                {
                    var spList = timelineEffects.SubtitleEffects;
                    var tpList = timelineEffects.TranslateEffects;
                    int i = 0;

                    List<VisualItem> itemsToAdd = new List<VisualItem>();
                    foreach (SubtitleEffect subtitle in spList)
                    {                         
                        if ( i == 0) 
                        {
                            SubtitleTrack.SubtitlePropertyViewModel.LoadFormTimeline(subtitle);
                        }

                        var sItem = new  SubtitleItem(SubtitleTrack, false, false);
                        sItem.IsInit = true;
                        sItem.TranslateItem.IsInit = true;
                        sItem.Position = i + 1;
                        sItem.StartTime = (long)subtitle.StartTime;
                        sItem.EndTime = (long)subtitle.EndTime;
                        sItem.Text = subtitle.Text;
      
                        SubtitleEffect tsubtitle = null;
                        if(tpList!=null)
                        {
                            // A translation is matched only by exactly equal start and end times.
                            tsubtitle = tpList.FirstOrDefault(item => item.StartTime == subtitle.StartTime && item.EndTime == subtitle.EndTime);
                            if (tsubtitle != null)
                            {
                                sItem.TranslateItem.Text = tsubtitle.Text;
                                sItem.TranslateItem.TimelineEffect = tsubtitle.TimelineEffect;

                                if (i == 0)
                                {
                                    SubtitleTrack.TranslatePropertyViewModel.LoadFormTimeline(tsubtitle);
                                }
                            }
                        }
                        sItem.TimelineEffect = subtitle.TimelineEffect;
                        sItem.IsInit = false;
                        sItem.TranslateItem.IsInit = false;


                        itemsToAdd.Add(sItem);
                        SubtitleTrack.SubtitlePropertyViewModel.ApplyProperty(sItem, true, false, true);
                        SubtitleTrack.TranslatePropertyViewModel.ApplyProperty(sItem.TranslateItem, true, false, true);
                        sItem.EffectScope = subtitle.EffectScope;
                        if (sItem.TranslateItem != null && tsubtitle!= null)
                            sItem.TranslateItem.EffectScope = tsubtitle.EffectScope;
                        i++;
                    }
                    if(itemsToAdd.Count>0)
                    {
                        // Items are added in batches of 200 every 10 ms rather than all at once.
                        LoadSubtitleItemsIncrementally(itemsToAdd,200,10);
                    }
                }
                #endregion

                #region Zoom Items
                // Zoom items come from the project's serialized list, matched when StartZoomInTime
                // and EndZoomOutTime equal the effect's start and end; effects with no match are
                // skipped, and only matched items advance Position.
                mainWindow.ZoomViewModel.LoadProject();
                if (timelineEffects.ZoomEffects != null)
                {                    
                    var i = 0;
                    foreach (ZoomEffect zoomEffect in timelineEffects.ZoomEffects)
                    {
                        var zItem = ProjectManager.Instance.NSRProject.ZoomItems.FirstOrDefault(zoom => zoom.StartZoomInTime == (long)zoomEffect.StartTime && zoom.EndZoomOutTime == (long)zoomEffect.EndTime);
                        if (zItem != null)
                        {
                            ZoomItem item = new ZoomItem(ZoomTrack, false);
                            item.IsInit = true;
                            item.Position = ++i;
                            item.StartTime = zItem.StartTime;
                            item.EndTime = zItem.EndTime;
                            item.ZoomLevel = zItem.ZoomLevel;
                            item.MousePosition = zItem.MousePosition;
                            item.OriginalMousePosition = zItem.OriginalMousePosition;
                            item.IsManualZoom = zItem.IsManualZoom;
                            double endZoomOutScale = zItem.EndZoomOutScale;
                            item.EndZoomOutScale = endZoomOutScale;
                            item.EndZoomOutpoint = zItem.EndZoomOutpoint;
                            item.TimelineEffect = zoomEffect.TimelineEffect;
                            item.IsInit = false;

                            ZoomTrack.Items.Add(item);
                            // A saved end scale of zero is worked out again by the zoom track.
                            if (endZoomOutScale == 0)
                            {
                                ZoomTrack.UpdateEffect(item, EffectProperty.Scale);
                            }

                        }
                    }
                    ZoomTrack.UpdateItemCount();

                }
                #endregion

                #region Cursor
                // IsInit is set while the cursor settings are copied. The saved size is a fraction
                // scaled by 100, so 1.5 becomes 150. The animation style is only applied when it
                // can be parsed.
                if (timelineEffects.MouseEffect != null)
                {
                    mainWindow.AppearanceViewModel.IsInit = true;
                    mainWindow.AppearanceViewModel.IsShowCursorEnabled = true;
                    mainWindow.AppearanceViewModel.IsShowCursor = timelineEffects.MouseEffect.IsShowCursor;
                    mainWindow.AppearanceViewModel.CursorStyle = (CursorStyle)timelineEffects.MouseEffect.CursorStyle;
                    mainWindow.AppearanceViewModel.CursorSize = (int)(timelineEffects.MouseEffect.CursorSize *100);
                    AnimationStyle anim = AnimationStyle.None;
                    if (mainWindow.AppearanceViewModel.TryGetAnimationStyle(timelineEffects.MouseEffect.AnimationStyle, out anim))
                    {
                        mainWindow.AppearanceViewModel.AnimationStyle = anim;
                    }
                    mainWindow.AppearanceViewModel.IsInit = false;
                }
                else
                {
                    mainWindow.AppearanceViewModel.IsShowCursorEnabled = false;
                }
                #endregion

                #region Audio Items
                if (timelineEffects.AudioObjects != null)
                {
                    AudioTrack.Items.Clear();
                    foreach (AudioObject ao in timelineEffects.AudioObjects)
                    {
                        AudioItem ai = new AudioItem((long)ao.StartTime, (long)(ao.StartTime + ao.MediaSpan.end - ao.MediaSpan.start), this, ao.FilePath);
                        ai.StartTimeInFile = (long)ao.MediaSpan.start;
                        ai.EndTimeInFile = (long)ao.MediaSpan.end;   
                        // Volume is static on AudioItem, so the last audio object's volume wins;
                        // volumes 0.5 then 0.8 leave 0.8, which is copied to the audio track
                        // volume.
                        AudioItem.Volume = ao.Volume;
                        AudioTrack.Items.Add(ai);
                    }
                    if (mainWindow.AudioViewModel.IsAudioTrackAdded)
                    {
                        mainWindow.AudioViewModel.AudioTrackVolume = AudioItem.Volume;
                    }
                }

                // A negative saved volume leaves the current system or microphone volume
                // unchanged.
                if (timelineEffects.SystemAudioVolume >= 0)
                {
                    mainWindow.AudioViewModel.SystemVolume = timelineEffects.SystemAudioVolume;
                }
                if (timelineEffects.MicrophoneAudioVolume >= 0)
                {
                    mainWindow.AudioViewModel.MicrophoneVolume = timelineEffects.MicrophoneAudioVolume;
                }
                #endregion
            }
            MHStackTrace.Instance.TraceMessage($"End InitTimelineTracks");
        }

        /// <summary>
        /// Clears the subtitle track and adds source items on each timer tick, up to batchSize per
        /// tick; 450 items with batch 200 take three ticks of 200, 200 and 50. The index lives in
        /// the closure, so it continues across ticks. When all items are in, the timer stops and
        /// the item count is updated.
        /// </summary>
        public void LoadSubtitleItemsIncrementally(IList<VisualItem> source, int batchSize = 200,int delayMs= 10)
        {
            isStopLoadSubtitle = false;
            SubtitleTrack.Items.Clear();
            int index = 0;
            loadSubtitleTimer = new DispatcherTimer();
            loadSubtitleTimer.Interval = TimeSpan.FromMilliseconds(delayMs);

            loadSubtitleTimer.Tick += (s, e) =>
            {
                for (int i = 0; i < batchSize && index < source.Count; i++)
                {
                    if(isStopLoadSubtitle)
                    {
                        return;
                    }
                    SubtitleTrack.Items.Add(source[index]);
                    index++;
                }

                if (index >= source.Count)
                {
                    loadSubtitleTimer.Stop();
                    loadSubtitleTimer = null;
                    SubtitleTrack.UpdateItemCount();
                }
            };

            loadSubtitleTimer.Start();
        }
        /// <summary>
        /// Sets the stop flag before stopping, so a tick already running returns at its next item.
        /// </summary>
        public void StopLoadSubtitleItemsIncrementally()
        {
            if (loadSubtitleTimer!= null)
            {
                isStopLoadSubtitle = true;
                loadSubtitleTimer.Stop();
                loadSubtitleTimer = null;
            }      
        }
        #endregion

        #region Add Visual Item
        /// <summary>
        /// Prefers the width reported by EditTimeline; otherwise it is the UI width of the current
        /// track's new item length, and 0 when there is no track.
        /// </summary>
        public double GetAddItemDuration()
        {
            var editTimeline = timelineCtrl as EditTimeline;
            if (editTimeline != null){
               return editTimeline.GetAddItemDuration();
            }
            if (CurrentEditTrack != null)
            {
                return TimeLineConstant.ConvertTimeToUIWidth(Zoom, CurrentEditTrack.NewItemDuration);
            }
            return 0;
        }

        #region Command
        /// <summary>
        /// Resets playback and editing state before a new media loads. Setting CurrentTime to 0 may
        /// seek the player. MinZoom is assigned before ZoomBarValue, and isInitializing is set so
        /// the next duration notification seeds the video track. The grabber is released last,
        /// after frame tasks are cancelled.
        /// </summary>
        public void Reset()
        {
            StopLoadSubtitleItemsIncrementally();
            VideoEditHistory.Reset();

            CurrentTime = 0;
            ZoomBarValue = MinZoom = -10;
            OnPropertyChanged("Duration");
            OnPropertyChanged("FrameRate");
            DurationWithInvisilbleItems = 0;
            IsTrimming = false;
            IsAddingVisualItem = false;
            isInitializing = true;
            subtitleTrack.Reset();
            videoTrack.Reset();
            audioTrack.Reset();
            zoomTrack.Reset();
            ReleaseTimelineThumbnailGrabber();
        }

        /// <summary>
        /// Execute reads IsAddingVisualItem as the state to switch into. When entering add mode it
        /// cancels trimming, remembers the position, turns off position updates and pauses. When
        /// leaving, it restores cursors and updates and seeks the player to CurrentTime.
        /// </summary>
        public ICommand BeginAddVisualItemCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a =>
                    {
                        MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                        return ((Duration > 0) &&
                        ((playbackController.MediaPlayerState == MediaPlayerState.Starting || playbackController.MediaPlayerState == MediaPlayerState.Play ||
                        playbackController.MediaPlayerState == MediaPlayerState.Pause) && (this.SubtitleTrack.IsShow || this.ZoomTrack.IsShow)) && !mainWindow.SubtitleViewModel.IsSubtitleInprogress);
                    },
                    ExecuteCallback = a =>
                    {                      
                        if (IsAddingVisualItem)
                        {
                            if (IsTrimming)
                            {
                                IsTrimming = false;
                                var editTimeline = timelineCtrl as EditTimeline;
                                if (editTimeline != null)
                                {
                                    editTimeline.trimgrid.Cursor = Cursors.Arrow;
                                    editTimeline.audiogrid.Cursor = Cursors.Arrow;
                                    editTimeline.TimelineSubtitleItems.Cursor = Cursors.Arrow;
                                    editTimeline.TimelineZoomItems.Cursor = Cursors.Arrow;
                                }
                            }
                            lastPosition = playbackController.Position;
                            playbackController.IsUpdatePosition = false;
                            if (playbackController.MediaPlayerState == MediaPlayerState.Play)
                            {
                                playbackController.Pause();
                            }
                            // Width of 2 seconds (20,000,000 ticks) at the current zoom. The
                            // exponent is raised until that is at least 20 pixels or reaches 0;
                            // each step doubles the width, matching Zoom = 2^ZoomBarValue. So 6 px
                            // at -8 becomes 12 at -7 and 24 at -6.
                            double gridWidth = TimeLineConstant.ConvertTimeToUIWidth(Zoom, RefTime.DurationToFrameCount(20000000L, FrameRate));
                            double zoomBarValue = ZoomBarValue;
                            while (gridWidth < 20 && zoomBarValue<0)
                            {
                                double newZoomBarValue = zoomBarValue + 1 > 0 ? 0 : zoomBarValue + 1;
                                zoomBarValue = newZoomBarValue;
                                gridWidth *= 2;                             
                            }
                            if (zoomBarValue != ZoomBarValue)
                            {
                                ZoomBarValue = zoomBarValue;
                            }
                            // Uses the event helper directly, so the view must be loaded.
                            _tlEventHelper.InitAddItemGrid();
                        }
                        else
                        {
                            var editTimeline = timelineCtrl as EditTimeline;
                            if (editTimeline != null)
                            {
                                editTimeline.timelines.Cursor = Cursors.Arrow;
                                editTimeline.trimgrid.Cursor = Cursors.Arrow;
                                editTimeline.audiogrid.Cursor = Cursors.Arrow;
                                editTimeline.TimelineSubtitleItems.Cursor = Cursors.Arrow;
                                editTimeline.TimelineZoomItems.Cursor = Cursors.Arrow;
                            }
                            playbackController.IsUpdatePosition = true;
                            playbackController.IsForceUpdatePosition = false;
                            var newPosition = System.TimeSpan.FromTicks(RefTime.FrameCountToDuration(CurrentTime, FrameRate));                     
                            playbackController.MediaPlayer.Seek(newPosition);
                        }
                    }
                };
            }
        }
        #endregion

        #region Property
        private double trimOffset = 0;
        /// <summary>
        /// MinValue until a trim, add or seek records a position.
        /// </summary>
        private TimeSpan lastPosition = TimeSpan.MinValue;
        public double TrimOffset
        {
            get
            {
                return trimOffset;
            }
            set
            {
                if (trimOffset != value)
                {
                    trimOffset = value;
                    OnPropertyChanged("TrimOffset");
                }
            }
        }

        /// <summary>
        /// While true, Seek ignores seeks that are not forced.
        /// </summary>
        public bool IsDragging { get; set; }
        private bool isTrimming;
        public bool IsTrimming
        {
            get
            {
                return isTrimming;
            }
            set
            {
                if (isTrimming != value)
                {
                    isTrimming = value;
                    OnPropertyChanged("IsTrimming");
                }
            }
        }

        /// <summary>
        /// The trim cursor is read from an application resource when the view model is built.
        /// </summary>
        private Cursor trimCursor = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/DorleRex;Component/Resources/Cursors/Trim.cur")).Stream);
        #endregion
        #region Command 
        /// <summary>
        /// Execute reads IsTrimming as the state to switch into. Entering cancels add mode, records
        /// the position, turns off position updates, sets the trim cursor and pauses. Leaving
        /// restores arrows and position updates and seeks the player to CurrentTime.
        /// </summary>
        public ICommand BeginTrimCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a =>
                    {
                        MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                        return ((Duration > 0) &&
                        (playbackController.MediaPlayerState == MediaPlayerState.Starting || playbackController.MediaPlayerState == MediaPlayerState.Play ||
                        playbackController.MediaPlayerState == MediaPlayerState.Pause) && !mainWindow.SubtitleViewModel.IsSubtitleInprogress);
                    },
                    ExecuteCallback = a =>
                    {
                        if (IsTrimming)
                        {
                            if (IsAddingVisualItem)
                            {
                                IsAddingVisualItem = false;
                            }
                            lastPosition = playbackController.Position;
                            playbackController.IsUpdatePosition = false;
                            var editTimeline = timelineCtrl as EditTimeline;
                            if (editTimeline != null)
                            {
                                editTimeline.trimgrid.Cursor = trimCursor;
                                editTimeline.audiogrid.Cursor = trimCursor;
                                editTimeline.TimelineSubtitleItems.Cursor = trimCursor;
                                editTimeline.TimelineZoomItems.Cursor = trimCursor;
                            }
                            if (playbackController.MediaPlayerState == MediaPlayerState.Play)
                            {
                                playbackController.Pause();
                            }
                        }
                        else
                        {
                            var editTimeline = timelineCtrl as EditTimeline;
                            if (editTimeline != null)
                            {
                                editTimeline.trimgrid.Cursor = Cursors.Arrow;
                                editTimeline.audiogrid.Cursor = Cursors.Arrow;
                                editTimeline.TimelineSubtitleItems.Cursor = Cursors.Arrow;
                                editTimeline.TimelineZoomItems.Cursor = Cursors.Arrow;
                            }
                            playbackController.IsUpdatePosition = true;
                            playbackController.IsForceUpdatePosition = false;
                            var newPosition = System.TimeSpan.FromTicks(RefTime.FrameCountToDuration(CurrentTime, FrameRate));
                            playbackController.MediaPlayer.Seek(newPosition);
                        }
                    }
                };
            }
        }
        #endregion
        #endregion

        #region Delete
        /// <summary>
        /// The first track with a selected item decides which visual items are deleted, each
        /// recorded for undo. Selected audio and video items are then trimmed out in start order,
        /// whichever track came first. Every operation goes into a single history entry.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = parameter =>
                    {
                        MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                        return Tracks.Any(track => track.SelectItem!= null)
                        &&
                        !mainWindow.SubtitleViewModel.IsSubtitleInprogress;
                    },
                    ExecuteCallback = parameter =>
                    {

                       
                        List<PropertyUndoRedoOperation> items = new List<PropertyUndoRedoOperation>();
                        UndoRedoOperation undoRedo = null;
                        var track= Tracks.FirstOrDefault(item => item.SelectItem != null);
                        if (track != null)
                        {
                            var selectItem = track.SelectItem;
                            if (selectItem != null && !(selectItem is TrimItem) && !(selectItem is AudioItem))
                            {
                                undoRedo = new UndoRedoOperation() ;
                                foreach (VisualItem selectedItem in track.SelectItems.OfType<VisualItem>().ToList())
                                {
                                    track.DeleteItem(selectedItem);
                                    selectedItem.StartAction(UndoType.Delete);
                                    selectedItem.EndAction();
                                    undoRedo.Items.Add(selectedItem);
                                }
                                
                            }
                            if (AudioTrack.Items.Any(item => item.IsSelected))
                            {
                                var items1 = AudioTrack.Items.Where(item => item.IsSelected).OrderBy(item => item.StartTime).ToList();
                                List<PropertyUndoRedoOperation> sOp1 = audioTrack.Trim(items1, false);
                                items.AddRange(sOp1);
                                AudioTrack.SelectItems.Clear();
                                AudioTrack.SelectItem = null;
                            }
                            if (VideoTrack.Items.Any(item => item.IsSelected))
                            {
                                var items1 = VideoTrack.Items.Where(item => item.IsSelected).OrderBy(item => item.StartTime).ToList();
                                List<PropertyUndoRedoOperation> sOp1 = videoTrack.Trim(items1, false);                             
                                // Removing video pieces moves the remaining items, so all
                                // thumbnails are rebuilt.
                                GetTimelineThumbnails(true);
                                items.AddRange(sOp1);
                                VideoTrack.SelectItems.Clear();
                                VideoTrack.SelectItem = null;
                            }
                            if (undoRedo != null)
                            {
                                items.Add(undoRedo);
                            }
                            VideoEditHistory.AddHistory(items);

                            track.SelectItems.Clear();
                        }
                    }
                };
            }
        }
        #endregion

        #region Seek
        /// <summary>
        /// Seeks only while trimming or adding without dragging, or when forced. Position updates
        /// are turned off so the cursor stays put, and the frame target is kept in CurrentSeekTime.
        /// </summary>
        public void Seek(long position, bool isForced = false)
        {
            var newPosition = RefTime.FrameCountToDuration(position, FrameRate);
            if ((!IsDragging && (IsTrimming || IsAddingVisualItem)) || isForced)
            {
                if (playbackController.MediaPlayerState == MediaPlayerState.Play)
                {
                    playbackController.Pause();
                }
                playbackController.IsUpdatePosition = false;
                System.TimeSpan seekTo = System.TimeSpan.FromTicks(newPosition);

                playbackController.MediaPlayer.Seek(seekTo);
                CurrentSeekTime = position;

            }
        }
        #endregion

        #region History
        #region Property
        /// <summary>
        /// Raises CanUndo and CanRedo so command states and bindings read the history counts again.
        /// </summary>
        public void UpdateUndoOperations()
        {
            OnPropertyChanged("CanUndo");
            OnPropertyChanged("CanRedo");
        }

        public ICommand UndoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a =>
                    {
                        MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                        return this.CanUndo && !mainWindow.SubtitleViewModel.IsSubtitleInprogress;
                    },
                    ExecuteCallback = a =>
                    {
                        // Playback is paused before the history changes the timeline.
                        if (playbackController.MediaPlayerState == MediaPlayerState.Play)
                        {
                            playbackController.Pause();
                        }
                        VideoEditHistory.Undo();
                    }
                };
            }
        }

        public ICommand RedoCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = a =>
                    {
                        MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                        return this.CanRedo && !mainWindow.SubtitleViewModel.IsSubtitleInprogress;
                    },
                    ExecuteCallback = a =>
                    {
                        if (playbackController.MediaPlayerState == MediaPlayerState.Play)
                        {
                            playbackController.Pause();
                        }
                        VideoEditHistory.Redo();
                    }
                };
            }
        }

        /// <summary>
        /// True while the edit history holds at least one undo operation.
        /// </summary>
        public bool CanUndo
        {
            get
            {
                return VideoEditHistory.UndoOperations.Count > 0;
            }
        }

        public bool CanRedo
        {
            get
            {
                return VideoEditHistory.RedoOperations.Count > 0;
            }
        }
        #endregion
        #endregion
    }
}
