/*
 * Acts as the view model behind a subtitle timeline: it keeps the ordered subtitle list, the
 * selection, the zoom level and the current playhead time, and keeps them in step with the main
 * window's FilePlaybackController. CurrentTime and the controller's Position feed each other in
 * both directions. The static _playingSeek flag stops a position change that came from playback
 * from being written back as a new seek. Zoom is stored as a base-2 exponent in ZoomBarValue, and
 * a coerce callback captures the view's centre time before the scroll helpers re-anchor the view.
 * Each item's 1-based Position must match its index in SubtitleItems, because the time-setting,
 * insert and move operations look up neighbours by Position and log their edits as
 * UndoRedoOperation entries in SubtitleEditHistory.
 */
using DorleRex.DTTextEdit;
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.Subtitle.Helper;
using DorleRex.Subtitle.View;
using DorleRex.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace DorleRex.Subtitle.ViewModels
{
    public class TimelineViewModel : ViewModeBase
    {
        /// <summary>
        /// Shared by every instance because it is static. It is true only while
        /// PlaybackController_PropertyChanged copies the player position into CurrentTime, so
        /// OnCurrentTimeChanged skips seeking the player back to the value it just reported.
        /// </summary>
        private static bool _playingSeek = false;

        #region field attach

        /// <summary>
        /// Zoom is the scale that TimeLineConstant uses to turn UI width into time. Its default is
        /// 2^-15, and it is normally driven by ZoomBarValue as 2 raised to that value. OnCoerceZoom
        /// runs before each change is stored and OnZoomChanged runs after it.
        /// </summary>
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register(
            "Zoom", typeof(double), typeof(TimelineViewModel),
            new UIPropertyMetadata(1 / Math.Pow(2, 15), OnZoomChanged, OnCoerceZoom));

        /// <summary>
        /// Base-2 exponent of Zoom. ZoomInCommand caps it at 0, so Zoom is at most 1, and
        /// ZoomOutCommand and OnMinZoomValueChanged keep it at or above MinZoom. The default of -1
        /// gives Zoom 0.5 once it is set.
        /// </summary>
        public static readonly DependencyProperty ZoomBarValueProperty =
            DependencyProperty.Register("ZoomBarValue", typeof(double), typeof(TimelineViewModel), 
                new FrameworkPropertyMetadata(-1d, OnZoomBarValueChanged));

        /// <summary>
        /// Lowest value that ZoomBarValue may take. When MinZoom is raised, OnMinZoomValueChanged
        /// lifts ZoomBarValue up to it.
        /// </summary>
        public static readonly DependencyProperty MinZoomProperty = DependencyProperty.Register("MinZoom",
            typeof(double), typeof(TimelineViewModel),
                new FrameworkPropertyMetadata(-10d, OnMinZoomValueChanged));

        /// <summary>
        /// Playhead position in the units returned by RefTime.DurationToFrameCount, the same units
        /// as the items' StartTimeFrame/EndTimeFrame and the controller's TotalFrameCount.
        /// </summary>
        public static readonly DependencyProperty CurrentTimeProperty = DependencyProperty.Register(
            "CurrentTime", typeof(long), typeof(TimelineViewModel),
            new FrameworkPropertyMetadata(0L, OnCurrentTimeChanged));

        /// <summary>
        /// Changes are forwarded to TimelineEventHelper.SetInsertLineVisibility, so the helper must
        /// exist whenever this property changes.
        /// </summary>
        public static readonly DependencyProperty IsInsertLineVisibleProperty =
            DependencyProperty.Register("IsInsertLineVisible", typeof(bool), typeof(TimelineViewModel),
                new FrameworkPropertyMetadata(false, OnIsInsertLineVisibleChanged));

        #endregion

        /// <summary>
        /// Subtitles in timeline order. Each item's Position is expected to equal its index plus
        /// one, and AddItem, DeleteItem, TrimSubtitles, UpdatePosition and the Up/Down commands
        /// maintain that match.
        /// </summary>
        private readonly ObservableCollection<SubtitleItem> subtitleItems = new ObservableCollection<SubtitleItem>();

        /// <summary>
        /// Multi-selection set. While the timeline is loaded, each change to it pushes the whole
        /// list into SubtitlePropertyViewModel.UpdateProperty.
        /// </summary>
        private readonly ObservableCollection<SubtitleItem> _selectItems = new ObservableCollection<SubtitleItem>();

        /// <summary>
        /// Copies of the selected items holding only their start and end times. SetDragItems fills
        /// it and ClearDragItems empties it.
        /// </summary>
        private readonly ObservableCollection<SubtitleItem> dragItems = new ObservableCollection<SubtitleItem>();

        /// <summary>
        /// Created in OnTimelineLoaded for the element named TimeBarContainer, and detached and
        /// cleared in OnTimelineUnLoaded.
        /// </summary>
        internal TimeBarEventHelper _tbHelper;
        private TimelineEventHelper _tlEventHelper;
        private FrameworkElement timelineCtrl;
        private ScrollViewer _timelineScrollViewer;

        /// <summary>
        /// Time at the horizontal centre of the viewport. OnCoerceZoom computes it with the old
        /// zoom, and OnZoomChanged passes it to ScrollKeepView so the same moment stays in view
        /// after zooming.
        /// </summary>
        private long viewTime;

        /// <summary>
        /// True only while InitZoomRatio runs. It makes OnZoomChanged centre the view instead of
        /// applying the sliding or cursor rules.
        /// </summary>
        private bool isInitZoom;
        /// <summary>
        /// Set by OnCoerceZoom before each zoom change. It records whether CurrentTime was inside
        /// the visible range, which decides whether OnZoomChanged keeps the cursor centred.
        /// </summary>
        private bool isTimeCursorVisible;

        /// <summary>
        /// When true, OnZoomChanged follows the slider rules: it centres the view if
        /// isKeepTimeCursorMiddle is set, and otherwise holds viewTime in place.
        /// </summary>
        internal bool isSlidingZoom;

        internal bool isKeepTimeCursorMiddle;

        private bool _isLoaded;

        //playback controller
        private FilePlaybackController playbackController;
        /// <summary>
        /// Held through a WeakReference so that this view model does not keep the text box alive.
        /// The TextBox getter returns null once the target has been collected.
        /// </summary>
        private WeakReference _textBox;

        /// <summary>
        /// Topmost visual ancestor found by OnPreviewEditLoaded. SetEditStatus uses it as the focus
        /// scope when it gives the text box logical focus.
        /// </summary>
        private WeakReference _rootWindow;

        SubtitlePropertyViewModel subtitlePropertyViewModel;

        SubtitleItem currentItem;
        private long _durationWithInvisibleItems;
        private double _zoomRatio;

        /// <summary>
        /// Previous CurrentTime, recorded by OnCurrentTimeChanged on every change. It stays -1
        /// until the first change.
        /// </summary>
        internal long preCurrentTime = -1;

        public bool isShowDraggingShadow = false;

        /// <summary>
        /// Reads the playback controller from the application's main window, so MainWindow and its
        /// VideoPlaybackViewModel must already exist when this is constructed. The property view
        /// model gets a back reference to this instance.
        /// </summary>
        public TimelineViewModel()
        {
            MainWindow mw = System.Windows.Application.Current.MainWindow as MainWindow;
            playbackController = mw.VideoPlaybackViewModel.CurrentPlaybackController;
            subtitlePropertyViewModel = new SubtitlePropertyViewModel(this);
        }

        public SubtitlePropertyViewModel SubtitlePropertyViewModel
        {
            get
            {
                return subtitlePropertyViewModel;
            }
        }

        public FilePlaybackController PlaybackController
        {
            get { return playbackController; }
        }

        public static double ResolutionWidth { get; set; }

        public static double ResolutionHeight { get; set; }

        public ObservableCollection<SubtitleItem> SubtitleItems
        {
            get
            {
                return subtitleItems;
            }
        }

        public SubtitleItem CurrentItem
        {
            get
            {
                return currentItem;
            }
            set
            {
                if (currentItem != value)
                {
                    currentItem = value;
                    OnPropertyChanged("CurrentItem");
                }
            }
        }

        /// <summary>
        /// Raised together with the SubtitlePropertyViewModel refresh by UpdateSubtileCount, which
        /// is the only place this binding is told to re-evaluate.
        /// </summary>
        public bool NoSubtitle
        {
            get
            {
                return subtitleItems.Count() == 0;
            }
        }

        public TimelineEventHelper TimelineEventHelper
        {
            get
            {
                return _tlEventHelper;
            }
            set
            {
                _tlEventHelper = value;
                OnPropertyChanged("TimelineEventHelper");
            }
        }

        /// <summary>
        /// Set only by Update. It holds the media duration converted to the same units as
        /// CurrentTime.
        /// </summary>
        public long DurationWithInvisilbleItems
        {
            get
            {
                return _durationWithInvisibleItems;
            }
            private set
            {
                if (_durationWithInvisibleItems != value)
                {
                    _durationWithInvisibleItems = value;
                    OnPropertyChanged("DurationWithInvisilbleItems");
                }
            }
        }

        public double ZoomRatio
        {
            get
            {
                return _zoomRatio;
            }
            set
            {
                if (_zoomRatio != value)
                {
                    _zoomRatio = value;
                    OnPropertyChanged("ZoomRatio");
                }
            }
        }

        /// <summary>
        /// Media length in TimeSpan ticks (100 ns each), not in the frame units used by
        /// CurrentTime.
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

        public bool IsShowDraggingShadow
        {
            get
            {
                return isShowDraggingShadow;
            }
            set
            {
                if (isShowDraggingShadow != value)
                {
                    isShowDraggingShadow = value;
                    OnPropertyChanged("IsShowDraggingShadow");
                }
            }
        }

        /// <summary>
        /// Returns null when nothing was stored or the object has been collected. Callers must
        /// check for null before using it.
        /// </summary>
        private DTTextBox TextBox
        {
            get
            {
                if (_textBox == null || !_textBox.IsAlive)
                {
                    return null;
                }

                return _textBox.Target as DTTextBox;
            }
            set
            {
                _textBox = new WeakReference(value);
            }
        }

        /// <summary>
        /// Same weak-reference pattern as TextBox, returning null once the root element has been
        /// collected.
        /// </summary>
        private DependencyObject RootWindow
        {
            get
            {
                if (_rootWindow == null || !_rootWindow.IsAlive)
                {
                    return null;
                }

                return _rootWindow.Target as DependencyObject;
            }
            set
            {
                _rootWindow = new WeakReference(value);
            }
        }

        /// <summary>
        /// Each access creates a new DelegateCommand that wraps OnTimelineLoaded. The same pattern
        /// is used for the other load and unload commands below.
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

        public ICommand ITextBoxLoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnTextBoxLoaded);
            }
        }
        public ICommand ITextBoxUnloadedCommand
        {
            get 
            { 
                return new DelegateCommand<object>(OnTextBoxUnLoaded); 
            }
        }

        public ICommand IPreviewEditLoadedCommand
        { 
            get 
            {
                return new DelegateCommand<object>(OnPreviewEditLoaded);
            }
        }

        public ICommand IPreviewEditUnloadedCommand 
        { 
            get
            {
                return new DelegateCommand<object>(OnPreviewEditUnLoaded);
            }
        }

        /// <summary>
        /// Keeps the first live DTTextBox it is given, hooks focus loss so editing closes, and
        /// registers Document_Update so typed text flows into the selected item.
        /// </summary>
        void OnTextBoxLoaded(object sender)
        {
            FrameworkElement textboxSender = sender as FrameworkElement;
            if (textboxSender != null)
            {
                // An already-stored text box that is still alive is kept, and the event hooks
                // below attach to whatever TextBox returns.
                if (TextBox == null)
                {
                    TextBox = textboxSender as DTTextBox;
                }

                TextBox.LostFocus += text_LostFocus;
                TextBox.LostKeyboardFocus += text_LostFocus;
                TextBox.RegisterTextUpdate(this.Document_Update);

                // Focus is requested at Background priority so it runs after the pending load and
                // layout work, when the control can actually take focus. The null check covers a
                // text box collected in the meantime.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    if (TextBox != null)
                    {
                        TextBox.Focus();
                    }
                }));

                // Shows the current selection in the new text box at once, instead of waiting for
                // the next SetSelector call.
                if (SelectItem != null)
                {
                        TextBox.SubtitleItem = SelectItem;
                }
            }
        }

        /// <summary>
        /// Undoes the three hooks added in OnTextBoxLoaded. It does nothing if the text box has
        /// already been collected.
        /// </summary>
        void OnTextBoxUnLoaded(object sender)
        {
            if (TextBox != null)
            {
                TextBox.LostFocus -= text_LostFocus;
                TextBox.LostKeyboardFocus -= text_LostFocus;
                TextBox.UnRegisterTextUpdate(this.Document_Update);
            }
        }

        private void text_LostFocus(object sender, RoutedEventArgs e)
        {
            SetEditStatus(EditStatus.Close);
        }

        /// <summary>
        /// Opens or closes text editing on SelectItem and brackets the edit as one undoable action.
        /// Open starts a PropertyChanged undo action and Close ends it with EndAction(true). It
        /// returns early when nothing is selected or the item does not allow text editing.
        /// </summary>
        internal void SetEditStatus(EditStatus status)
        {
            if (SelectItem == null)
            {
                return;
            }
            if (!SelectItem.IsTextEdit)
            {
                return;
            }

            SelectItem.CurrentStatus = status;

            // The focus, content load and select-all are dispatched at Background priority so they
            // run after the status change has been processed by the UI. They rely on both
            // RootWindow and TextBox having been set by the load handlers.
            if (SelectItem.CurrentStatus == EditStatus.Open)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    FocusManager.SetFocusedElement(RootWindow, TextBox);
                    TextBox.Focus();
                    TextBox.SetDocumentContent();
                    TextBox.SelectAll();
                }));
                // The undo action starts here and is ended only by the Close branch, so every Open
                // should be followed by a Close, for example the one triggered through
                // text_LostFocus.
                SelectItem.StartAction(UndoType.PropertyChanged);
            }
            else if (SelectItem.CurrentStatus == EditStatus.Close)
            {
                 SelectItem.EndAction(true);
            }
        }


        /// <summary>
        /// Registered with the text box in OnTextBoxLoaded. It copies the text box content into
        /// SelectItem.Text, but only while that item is marked selected.
        /// </summary>
        public void Document_Update(object sender, DocumentUpdateEventArgs e)
        {
            if (SelectItem == null)
            {
                return;
            }

            if (SelectItem.IsSelected)
            {
                SelectItem.Text = TextBox.ToString();
            }
        }

        /// <summary>
        /// Walks VisualTreeHelper.GetParent upward from the loaded element. RootWindow ends up
        /// holding the last non-null ancestor, that is, the root of the visual tree.
        /// </summary>
        protected virtual void OnPreviewEditLoaded(object sender)
        {
            DependencyObject element = sender as FrameworkElement;
            if (element != null)
            {
                RootWindow = element;

                DependencyObject parentObject = element;
                while (parentObject != null)
                {
                    RootWindow = parentObject;
                    parentObject = VisualTreeHelper.GetParent(parentObject);
                }
            }
        }
        protected virtual void OnPreviewEditUnLoaded(object sender)
        {
        }

        /// <summary>
        /// Resets the view for newly loaded media. CurrentTime returns to 0, the zoom drops to its
        /// minimum, selection is cleared, and bindings for Duration and FrameRate are refreshed.
        /// </summary>
        public void Update()
        {
            // Because _playingSeek is false here, OnCurrentTimeChanged also pauses the player if
            // it is playing and seeks it to position 0 when the value actually changes.
            CurrentTime = 0;
            // ZoomBarValue at MinZoom gives Zoom = 2^MinZoom. With the default MinZoom of -10 that
            // is 1/1024.
            ZoomBarValue = MinZoom;

            ClearAllSelectors();

            OnPropertyChanged("Duration");
            OnPropertyChanged("FrameRate");
            // Converts the controller's tick duration into the same units as CurrentTime.
            DurationWithInvisilbleItems = RefTime.DurationToFrameCount(playbackController.Duration.Ticks, playbackController.FrameRate);
        }

        /// <summary>
        /// Wires the timeline control to this view model. It remembers the control, creates the
        /// timeline and time-bar helpers once per load, and subscribes to the player and the
        /// selection.
        /// </summary>
        public void OnTimelineLoaded(object sender)
        {
            FrameworkElement control = sender as FrameworkElement;
            timelineCtrl = control;
            // The _isLoaded guard stops the helpers from being created and attached twice. The
            // subscriptions below run on every call and are matched by the removals in
            // OnTimelineUnLoaded.
            if (control != null && !_isLoaded)
            {
                _isLoaded = true;

                TimelineEventHelper = new TimelineEventHelper(sender as FrameworkElement, this);
                _tbHelper = new TimeBarEventHelper(control.FindName("TimeBarContainer") as FrameworkElement, this);

                TimelineEventHelper.AttachUIEvent(control);
                _tbHelper.AttachUIEvent(control.FindName("TimeBarContainer") as FrameworkElement);

                _timelineScrollViewer = control.FindChildByName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            }

            // The resolution is copied into the static properties here and again whenever the
            // controller reports a Resolution change.
            playbackController.PropertyChanged += PlaybackController_PropertyChanged;
            SelectItems.CollectionChanged += SelectItems_CollectionChanged;

            ResolutionWidth = playbackController.Width;
            ResolutionHeight = playbackController.Height;

            // Clears the static flag in case an earlier handler left it set, so CurrentTime
            // changes seek the player again.
            _playingSeek = false;

            UpdateSubtileCount();
        }

        /// <summary>
        /// Reverses OnTimelineLoaded. It detaches and drops both helpers and the control references
        /// when the control was loaded, and always unsubscribes from the player and the selection.
        /// </summary>
        public void OnTimelineUnLoaded(object sender)
        {
            FrameworkElement control = sender as FrameworkElement;
            if (control != null && _isLoaded)
            {
                _isLoaded = false;

                timelineCtrl = null;
                _timelineScrollViewer = null;

                if (TimelineEventHelper != null)
                {
                    TimelineEventHelper.DetachUIEvent(control);
                    TimelineEventHelper = null;
                }

                if (_tbHelper != null)
                {
                    _tbHelper.DetachUIEvent(control.FindName("TimeBarContainer") as FrameworkElement);
                    _tbHelper = null;
                }
            }

            playbackController.PropertyChanged -= PlaybackController_PropertyChanged;
            SelectItems.CollectionChanged -= SelectItems_CollectionChanged;
        }

        /// <summary>
        /// Sends the full current selection, as a fresh list, to the property panel whenever the
        /// selection set changes.
        /// </summary>
        void SelectItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.SubtitlePropertyViewModel.UpdateProperty(SelectItems.ToList());
        }

        /// <summary>
        /// Mirrors player changes into the timeline. Position updates CurrentTime and scrolls,
        /// Duration redraws the tick bar, and Resolution refreshes the static width and height.
        /// </summary>
        private void PlaybackController_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Position")
            {
                _playingSeek = true; //because playback doesn't finish seeking yet, so use _playingSeek to avoid that playback controller plays video

                // Example: if the player reports ticks whose converted value equals CurrentTime,
                // nothing changes and no scrolling happens. Only a change in the converted value
                // moves the cursor.
                long newCurTime = RefTime.DurationToFrameCount(playbackController.Position.Ticks, FrameRate);
                if (newCurTime != CurrentTime)
                {
                    CurrentTime = newCurTime;
                    if (TimelineEventHelper != null)
                    {
                        // While playing, the timeline scrolls along with playback. When paused, it
                        // only scrolls as far as needed to keep the cursor on screen.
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
            else if (e.PropertyName == "Duration")
            {
                // Only an EditTimeline control has a tick bar to rebuild. Other control types are
                // ignored.
                EditTimeline editTimeline = timelineCtrl as EditTimeline;
                if (editTimeline != null)
                {
                    editTimeline.UpdateTimeTickBar();
                }
            }
            else if (e.PropertyName == "Resolution")
            {
                // These are static, so every instance of this view model sees the latest values.
                ResolutionWidth = playbackController.Width;
                ResolutionHeight = playbackController.Height;
            }
            
        }
        #region bind to control 
        public double Zoom
        {
            get { return (double)GetValue(ZoomProperty); }
            set
            {
                SetValue(ZoomProperty, value);
            }
        }

        /// <summary>
        /// Re-anchors the horizontal scroll after a zoom change. During InitZoomRatio it centres
        /// the view. While the slider is moving it centres the view or holds viewTime, depending on
        /// isKeepTimeCursorMiddle. Otherwise it centres the view only if the cursor was visible
        /// before the zoom, and holds viewTime if not.
        /// </summary>
        private static void OnZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimelineViewModel tlvm = d as TimelineViewModel;
            if (tlvm != null && tlvm.TimelineEventHelper != null)
            {
                if (tlvm.isInitZoom)
                {
                    tlvm.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                    return;
                }

                if (tlvm.isSlidingZoom)
                {
                    if (tlvm.isKeepTimeCursorMiddle)
                    {
                        tlvm.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                    }
                    else
                    {
                        tlvm.TimelineEventHelper.ScrollKeepView(tlvm.viewTime);
                    }
                }
                else
                {
                    if (tlvm.isTimeCursorVisible)
                    {
                        tlvm.TimelineEventHelper.ScrollKeepHorizontalMiddle();
                    }
                    else
                    {
                        tlvm.TimelineEventHelper.ScrollKeepView(tlvm.viewTime);
                    }
                }
            }
        }

        /// <summary>
        /// Does not alter the value. It runs before the new zoom is stored, so Zoom still returns
        /// the old scale here. It uses that scale to record the time at the viewport centre in
        /// viewTime and whether the cursor is visible, which OnZoomChanged then uses.
        /// </summary>
        private static object OnCoerceZoom(DependencyObject d, object baseValue)
        {
            TimelineViewModel tlvm = d as TimelineViewModel;
            if (tlvm != null)
            {
                tlvm.isTimeCursorVisible = false;
                if (tlvm.timelineCtrl != null)
                {
                    var scrollViewer = tlvm.timelineCtrl.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        // HorizontalOffset + ViewportWidth / 2 is the pixel at the viewport
                        // centre. It is rounded with GetRoundUIWidthFromUIWidth before being
                        // converted to time at the old zoom.
                        double newWidth = TimeLineConstant.GetRoundUIWidthFromUIWidth(tlvm.Zoom, scrollViewer.HorizontalOffset + scrollViewer.ViewportWidth / 2);
                        tlvm.viewTime = TimeLineConstant.ConvertUIWidthToTime(tlvm.Zoom, newWidth);

                        tlvm.isTimeCursorVisible = tlvm.DetectTimeCursorVisible();
                    }

                }
            }

            // Returning baseValue unchanged means coercion never limits the zoom. Range limits
            // come only from ZoomBarValue and MinZoom.
            return baseValue;
        }

        /// <summary>
        /// Restores a saved zoom when ZoomRatio is usable, and otherwise falls back to a
        /// fit-to-view zoom. isInitZoom is held true around the change so that OnZoomChanged
        /// centres the view.
        /// </summary>
        internal void InitZoomRatio()
        {
            isInitZoom = true;
            // Example: ZoomRatio 0.25 gives ZoomBarValue log2(0.25) = -2, and Zoom becomes 2^-2 =
            // 0.25 again. A ratio of 0 or one above 1 takes the fallback branch.
            if (ZoomRatio > 0 && ZoomRatio <= 1)
            {
                ZoomBarValue = Math.Log(ZoomRatio, 2);
            }
            else
            {
                // Sets a starting bar value one step above the minimum, then lets the helper
                // compute the zoom that fits the view. This path requires TimelineEventHelper to
                // be non-null.
                ZoomBarValue = MinZoom + 1;
                this.TimelineEventHelper.ZoomToView();
            }
            isInitZoom = false;
        }

        public void UpdateZoombar()
        {
            this.TimelineEventHelper.UpdateZoomBar();
        }

        /// <summary>
        /// Converts the left and right edges of the visible scroll area into times at the current
        /// zoom and checks whether CurrentTime lies inside them, edges included. It returns false
        /// if the scroll viewer cannot be found, and it requires timelineCtrl to be set.
        /// </summary>
        internal bool DetectTimeCursorVisible()
        {
            ScrollViewer scrollViewer = timelineCtrl.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (scrollViewer != null)
            {
                // Both edges are rounded through GetRoundUIWidthFromUIWidth before conversion, as
                // in OnCoerceZoom, so both methods measure the view the same way.
                double newLeftWidth = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, scrollViewer.HorizontalOffset);
                long leftTime = TimeLineConstant.ConvertUIWidthToTime(this.Zoom, newLeftWidth);

                double newRightWidth = TimeLineConstant.GetRoundUIWidthFromUIWidth(Zoom, scrollViewer.HorizontalOffset + scrollViewer.ViewportWidth);
                long rightTime = TimeLineConstant.ConvertUIWidthToTime(this.Zoom, newRightWidth);

                if (this.CurrentTime >= leftTime && this.CurrentTime <= rightTime)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Raises ZoomBarValue by one step, which doubles Zoom. The command is available only below
        /// 0.
        /// </summary>
        public ICommand ZoomInCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (object a) => { return this.ZoomBarValue < 0; },
                    ExecuteCallback = (object a) =>
                    {
                        // Clamps at 0, so Zoom never exceeds 1 through this command. Example: -0.5
                        // + 1 = 0.5 is above 0, so the new value is 0. From -3 the new value is
                        // -2.
                        double newvalue = this.ZoomBarValue + 1 > 0 ? 0 : this.ZoomBarValue + 1;
                        this.ZoomBarValue = newvalue;
                    }
                };
            }
        }

        /// <summary>
        /// Lowers ZoomBarValue by one step, which halves Zoom. The command is available only while
        /// the bar is above MinZoom.
        /// </summary>
        public ICommand ZoomOutCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (object a) => { return this.ZoomBarValue > this.MinZoom; },
                    ExecuteCallback = (object a) =>
                    {
                        // Clamps at MinZoom. Example: with MinZoom -10, a bar at -9.5 goes to -10
                        // rather than -10.5, and a bar at -4 goes to -5.
                        double newvalue = this.ZoomBarValue - 1 > this.MinZoom ? this.ZoomBarValue - 1 : this.MinZoom;
                        this.ZoomBarValue = newvalue;
                    }
                };
            }
        }

        public double ZoomBarValue
        {
            get { return (double)GetValue(ZoomBarValueProperty); }
            set
            {
                SetValue(ZoomBarValueProperty, value);
            }
        }

        /// <summary>
        /// Derives Zoom from the exponent, which then runs OnCoerceZoom and OnZoomChanged. Example:
        /// a new value of -3 sets Zoom to 2^-3 = 0.125.
        /// </summary>
        private static void OnZoomBarValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimelineViewModel tlvm = d as TimelineViewModel;
            tlvm.Zoom = Math.Pow(2, (double)e.NewValue);
        }

        protected virtual void OnZoomBarValueChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public double MinZoom
        {
            get { return (double)GetValue(MinZoomProperty); }
            set
            {
                SetValue(MinZoomProperty, value);
            }
        }

        /// <summary>
        /// Raises ZoomBarValue to the new minimum when it lies below it, and leaves it alone
        /// otherwise. Example: MinZoom changes to -8 while the bar is at -9, so the bar becomes -8.
        /// </summary>
        private static void OnMinZoomValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimelineViewModel tlvm = d as TimelineViewModel;
            tlvm.ZoomBarValue = tlvm.ZoomBarValue < (double)e.NewValue ? (double)e.NewValue : tlvm.ZoomBarValue;
        }

        public long CurrentTime
        {
            get { return (long)GetValue(CurrentTimeProperty); }
            internal set
            {
                SetValue(CurrentTimeProperty, value);
            }
        }


        /// <summary>
        /// Records the previous value in preCurrentTime. Unless the change came from the player
        /// itself, it pauses playback and seeks the player to the matching tick position.
        /// </summary>
        private static void OnCurrentTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewmodel = (TimelineViewModel)d;

            viewmodel.preCurrentTime = (Int64)e.OldValue;

            // Skipped while PlaybackController_PropertyChanged is applying a player position, so
            // the player is not told to seek to the spot it has just reported.
            if (!_playingSeek)
            {
                long pos = RefTime.FrameCountToDuration((long)e.NewValue, viewmodel.FrameRate);
                if (viewmodel.playbackController.MediaPlayerState == MediaPlayerState.Play)
                {
                    viewmodel.playbackController.Pause();
                }
                // The position is set after any pause, so the player stays paused at the new time.
                viewmodel.playbackController.Position = new TimeSpan(pos);
            }
        }

        /// <summary>
        /// Sets CurrentTime, but first clamps the value to the media length in the same units as
        /// CurrentTime. Example: if the duration converts to 1500, a request of 1800 becomes 1500.
        /// </summary>
        public void SetCurrentTime(long currentTime)
        {
            long durationOfFrame = RefTime.DurationToFrameCount(this.Duration, this.FrameRate);
            if (currentTime > durationOfFrame)
            {
                currentTime = durationOfFrame;
            }
            this.CurrentTime = currentTime;
        }

        public bool IsInsertLineVisible
        {
            get { return (bool)GetValue(IsInsertLineVisibleProperty); }
            set { SetValue(IsInsertLineVisibleProperty, value); }
        }

        /// <summary>
        /// Requires TimelineEventHelper, so the property should only change while the timeline is
        /// loaded.
        /// </summary>
        private static void OnIsInsertLineVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var viewmodel = ((TimelineViewModel)d);
            viewmodel.TimelineEventHelper.SetInsertLineVisibility((bool)e.NewValue);
        }


        #region self defined
        public ObservableCollection<SubtitleItem> SelectItems
        {
            get { return _selectItems; }
        }

        SubtitleItem selectItem;

        public SubtitleItem SelectItem
        {
            get
            {
                return selectItem;
            }
            set
            {
                if (selectItem != value)
                {
                    selectItem = value;
                    OnPropertyChanged("SelectItem");
                }
            }
        }

        public ObservableCollection<SubtitleItem> DragItems
        {
            get
            {
                return dragItems;
            }
        }

        /// <summary>
        /// Appends a time-only copy of every selected item to DragItems. IsInit is true while
        /// StartTime and EndTime are copied and set back to false afterwards. It does not clear
        /// earlier copies; ClearDragItems does that.
        /// </summary>
        public void SetDragItems()
        {
            foreach (SubtitleItem item in SelectItems)
            {
                SubtitleItem newItem = new SubtitleItem(this, false, false);
                newItem.IsInit = true;
                newItem.StartTime = item.StartTime;
                newItem.EndTime = item.EndTime;
                newItem.IsInit = false;
                DragItems.Add(newItem);
            }
        }

        public void ClearDragItems()
        {
            dragItems.Clear();
        }

        /// <summary>
        /// Adds the item to the selection and makes it the primary SelectItem, then shows it in the
        /// text box and pauses playback. A null item clears the whole selection instead.
        /// </summary>
        public void SetSelector(SubtitleItem item, bool isSetPos = true)
        {
            if (item == null)
            {
                ClearAllSelectors();
                return;
            }

            item.IsSelected = true;
            SelectItems.Add(item);
            SelectItem = item;
            if (this.TextBox != null)
            {
                TextBox.SubtitleItem = SelectItem;
            }
            // Selecting always stops playback, even when isSetPos is false and the position is
            // left unchanged.
            if (playbackController.MediaPlayerState == MediaPlayerState.Play)
            {
                playbackController.Pause();
            }
            if (isSetPos)
            {
                // Seeks one tick past the item's start and scrolls the edit control, if it exists,
                // to the item. Callers such as AddItem and SetStartTime pass false to leave the
                // playhead where it is.
                playbackController.Position = new TimeSpan(item.StartTime + 1);
                MainWindow mw = System.Windows.Application.Current.MainWindow as MainWindow;
                if (mw.VideoPlaybackViewModel.PlaybackWindow.subtitleEditControl != null)
                {
                    mw.VideoPlaybackViewModel.PlaybackWindow.subtitleEditControl.ScrollIntoView(item);
                }
            }
        }

        /// <summary>
        /// Deselects and removes every selected item except the given one. It loops over a copy
        /// because it removes items from SelectItems while iterating. SelectItem is set to null
        /// even though the given item stays in the set.
        /// </summary>
        public void UnSelectOther(SubtitleItem item)
        {
            foreach (SubtitleItem sItem in new List<SubtitleItem>(SelectItems))
            {
                if (sItem != item)
                {
                    sItem.UnSetSelected();
                    SelectItems.Remove(sItem);
                }
            }
            SelectItem = null;
        }

        /// <summary>
        /// Unselects each item, empties the set and clears SelectItem. It does nothing when the
        /// selection is already empty.
        /// </summary>
        public void ClearAllSelectors()
        {
            if (SelectItems.Count > 0)
            {
                foreach (SubtitleItem sItem in new List<SubtitleItem>(SelectItems))
                {
                    sItem.UnSetSelected();
                }
                SelectItems.Clear();
                SelectItem = null;
            }
        }

        /// <summary>
        /// Inserts the item before the first existing item that starts at or after the new item's
        /// end, or at the end if there is none. It renumbers the later items, registers the item
        /// with the player and applies the current properties. Null input is ignored.
        /// </summary>
        public void AddItem(SubtitleItem newItem)
        {
            if (newItem != null)
            {
                int i = 0;
                if (subtitleItems.Count() > 0)
                {
                    // Example: items start at 0s, 5s and 9s, and the new item ends at 6s. The
                    // first start at or after 6s is 9s, at index 2, so the new item goes in at
                    // index 2.
                    var item = subtitleItems.FirstOrDefault(a => a.StartTime >= newItem.EndTime);
                    if (item != null)
                    {
                        i = subtitleItems.IndexOf(item);
                    }
                    else
                    {
                        i = subtitleItems.Count();
                    }
                }

                // Shifts the Position of every item from index i onward by one. Continuing the
                // example, the old item at index 2 gets Position 4, and the new item gets Position
                // 3 below.
                int j = 0;
                foreach (SubtitleItem item in subtitleItems)
                {
                    if (j >= i)
                    {
                        item.Position = j + 2;
                    }
                    j++;
                }

                subtitleItems.Insert(i, newItem);
                newItem.Position = i + 1;
                playbackController.AddSubtitle(newItem);

                // The item is flagged as not deleted because AddItem can also bring back an item
                // that DeleteItem removed and marked deleted.
                newItem.IsDeleted = false;
                subtitlePropertyViewModel.ApplyProperty(newItem, false, false);
                if (newItem.IsSelected)
                {
                    ClearAllSelectors();
                    SetSelector(newItem, false);
                }
                UpdateSubtileCount();
            }
        }

        //isUpdate: do not update pos for all when undo/redo to avoid sub pos change.
        public void DeleteItem(SubtitleItem subtitleItem, bool isUpdate=true)
        {
            // Removes the item from the list and the player and marks it deleted. With isUpdate
            // true, it also lowers the Position of every later item by one and drops the item from
            // SelectItem and the text box. Example: deleting Position 2 out of 4 turns Positions 3
            // and 4 into 2 and 3.
            if (subtitleItem != null)
            {
                int index = SubtitleItems.IndexOf(subtitleItem);

                if (isUpdate)
                {
                    int kk = 0;
                    foreach (var ss in SubtitleItems)
                    {
                        if (kk > index)
                        {
                            ss.Position--;
                        }
                        kk++;
                    }

                    if (subtitleItem == SelectItem)
                    {
                        SelectItem = null;
                        if (TextBox != null)
                        {
                            TextBox.SubtitleItem = null;
                        }
                    }
                }
                // The index is taken before removal, and the renumbering above counts on the list
                // still holding the item at that index.
                subtitleItems.RemoveAt(index);
                subtitleItem.IsDeleted = true;
                playbackController.DeleteSubtitle(subtitleItem);

                UpdateSubtileCount();

                // Notifies bindings on CurrentTime without changing it, so anything bound to the
                // playhead re-evaluates after the list changes.
                OnPropertyChanged("CurrentTime");
            }
        }

        /// <summary>
        /// Moves an item so that its list index matches its Position. It acts only when the item is
        /// in the list, is out of place, and has a Position between 1 and Count. Example: an item
        /// at index 0 with Position 3 is removed and reinserted at index 2.
        /// </summary>
        public void UpdatePosition(SubtitleItem subtitleItem)
        {
            int id = subtitleItems.IndexOf(subtitleItem);
            if (id >= 0 && subtitleItem.Position-1 != id
                && subtitleItem.Position > 0 && subtitleItem.Position <= subtitleItems.Count)
            {
                subtitleItems.Remove(subtitleItem);
                subtitleItems.Insert((int)subtitleItem.Position - 1, subtitleItem);
            }
        }

        /// <summary>
        /// Refreshes NoSubtitle and lets the property panel update what can currently be changed.
        /// It is called after each add or delete.
        /// </summary>
        public void UpdateSubtileCount()
        {
            OnPropertyChanged("NoSubtitle");
            subtitlePropertyViewModel.UpdateChangable();
        }

        /// <summary>
        /// Wraps the single item and property in one-element lists for the controller's list-based
        /// UpdateSubtitle.
        /// </summary>
        public void UpdateSubtitle(SubtitleItem subtitleItem, SubtitleProperty property)
        {
            playbackController.UpdateSubtitle(new List<SubtitleItem>() { subtitleItem }, new List<SubtitleProperty>() { property });
        }

        public void UpdateSubtitle(List<SubtitleItem> subtitleItems, List<SubtitleProperty> properties)
        {
            playbackController.UpdateSubtitle(subtitleItems, properties);
        }

        /// <summary>
        /// Applies one property to every subtitle by passing the controller a snapshot list of
        /// SubtitleItems.
        /// </summary>
        public void UpdateAllSubtitleStyle(SubtitleProperty property)
        {
            playbackController.UpdateSubtitle(this.SubtitleItems.ToList(), new List<SubtitleProperty>() { property });
        }

        public void UpdateAllSubtitleStyle(List<SubtitleProperty> properties)
        {
            playbackController.UpdateSubtitle(this.SubtitleItems.ToList(), properties);
        }

        /// <summary>
        /// Passes through to the controller and returns its pointer together with the datasize and
        /// count out values.
        /// </summary>
        public IntPtr GetCharacterLayout(SubtitleItem subtitleItem, out int datasize, out int count)
        {
            return playbackController.GetCharacterLayout(subtitleItem, out datasize, out count);
        }


        /// <summary>
        /// Removes the range from start to end, in the same units as StartTimeFrame, from the
        /// subtitle track. Items fully inside the range are deleted, overlapping items are clipped,
        /// and later items move earlier by diff = end - start. Each change is collected into one
        /// undo operation. Example with start 100 and end 150: [120,140] is deleted, [80,200]
        /// becomes [80,150], [80,130] becomes [80,100], [120,200] becomes [100,150], [160,200]
        /// becomes [110,150], and [20,90] is left as it is.
        /// </summary>
        public void TrimSubtitles(long start, long end)
        {
            if (subtitleItems == null)
                return;
            UndoRedoOperation op = new UndoRedoOperation();
            List<SubtitleItem> deletedSubs = new List<SubtitleItem>();
            long diff = end - start;
            foreach (var item in subtitleItems)
            {
                // Items that lie entirely within [start, end] are only collected here. They are
                // deleted after the loop, so subtitleItems is not changed while it is being
                // enumerated.
                if (item.StartTimeFrame >= start && item.EndTimeFrame <= end)
                {
                    deletedSubs.Add(item);
                }
                else if (item.StartTimeFrame < start && item.EndTimeFrame > end)
                {
                    // An item that spans the whole range keeps its start and loses diff from its
                    // end, the length of the cut.
                    item.StartAction(UndoType.PropertyChanged);
                    item.EndTimeFrame -= diff;
                    if (item.EndAction(false))
                    {
                        op.Items.Add(item);
                    }
                }
                else if (item.StartTimeFrame < start && item.EndTimeFrame > start && item.EndTimeFrame <= end)
                {
                    // An item that starts before the range and ends inside it is cut off at start.
                    item.StartAction(UndoType.PropertyChanged);
                    item.EndTimeFrame = start;
                    if (item.EndAction(false))
                    {
                        op.Items.Add(item);
                    }
                }
                else if (item.StartTimeFrame >= start && item.StartTimeFrame < end && item.EndTimeFrame > end)
                {
                    // An item that starts inside the range and ends after it starts at end - diff,
                    // which equals start, and its end moves earlier by diff.
                    item.StartAction(UndoType.PropertyChanged);
                    item.StartTimeFrame = end - diff;
                    item.EndTimeFrame -= diff;
                    if (item.EndAction(false))
                    {
                        op.Items.Add(item);
                    }
                }
                else if (item.StartTimeFrame >= end)
                {
                    // An item wholly after the range moves earlier by diff. Each item is added to
                    // the undo operation only when its EndAction returns true.
                    item.StartAction(UndoType.PropertyChanged);
                    item.StartTimeFrame -= diff;
                    item.EndTimeFrame -= diff;
                    if (item.EndAction(false))
                    {
                        op.Items.Add(item);
                    }
                }
            }

            // Deletes without renumbering, which is done once below. Each deletion is recorded as
            // a Delete undo action in the same operation.
            foreach (var item in deletedSubs)
            {
                this.DeleteItem(item, false);
                item.StartAction(UndoType.Delete);
                item.EndAction(false);
                op.Items.Add(item);
            }

            // After deletions, Positions are rewritten as 1..Count in list order, so they match
            // the indexes again.
            if (deletedSubs.Count() > 0)
            {
                long kk = 0;
                foreach (var item in SubtitleItems)
                {
                    item.Position = kk + 1;
                    kk++;
                }
            }

            // The operation is added to history even when it holds no items, unlike SetStartTime
            // and SetEndTime, which check first.
            SubtitleEditHistory.AddHistory(op);
        }

        /// <summary>
        /// Empties the subtitle list and selection and resets the edit history. It does not touch
        /// the player, drag items or the zoom.
        /// </summary>
        public void Reset()
        {
            subtitleItems.Clear();
            SelectItems.Clear();
            SelectItem = null;
            SubtitleEditHistory.Reset();
        }

        /// <summary>
        /// Leaves subtitle editing by clearing both editing flags on the main window's view models,
        /// then clears the selection and sets IsSelected to false on every item.
        /// </summary>
        public ICommand BackCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (object a) => { return true; },
                    ExecuteCallback = (object a) =>
                    {
                        MainWindow mw = System.Windows.Application.Current.MainWindow as MainWindow;
                        mw.SubtitleViewModel.IsManualEditSubtitle = false;
                        mw.VideoPlaybackViewModel.IsEditingSubtitle = false;

                        SelectItems.Clear();
                        SelectItem = null;
                        foreach (SubtitleItem item in SubtitleItems)
                        {
                            item.IsSelected = false;
                        }
                    }
                };
            }
        }

        /// <summary>
        /// With a null parameter, appends a first subtitle at time 0. With an item, inserts a new
        /// subtitle in the gap after that item. The new item is selected and receives the current
        /// properties.
        /// </summary>
        public ICommand AddItemCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (object parameter) =>
                    {
                        // A null parameter means adding an initial subtitle, which is always
                        // allowed.
                        if (parameter == null)
                        {
                            return true;
                        }

                        SubtitleItem subtitleItem = parameter as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            int index = SubtitleItems.IndexOf(subtitleItem);
                            if (index < 0)
                                return false;

                            // Adding after an item is refused when the next item starts exactly
                            // where this one ends, or when this is the last item and it ends at or
                            // beyond the media's total frame count. In both cases there is no gap
                            // for a new item.
                            long endFrame = SubtitleItems.ElementAt(index).EndTimeFrame;
                            if (index < SubtitleItems.Count() - 1)
                            {
                                long startFrame = SubtitleItems.ElementAt(index + 1).StartTimeFrame;
                                if (endFrame == startFrame)
                                {
                                    return false;
                                }
                            }
                            else if (index == SubtitleItems.Count() - 1 && endFrame >= playbackController.TotalFrameCount)
                            {
                                return false;
                            }
                        }

                        return true;
                    },
                    ExecuteCallback = (object parameter) =>
                   {
                       // Initial subtitle: 2 s long (20,000,000 ticks of 100 ns each), or the
                       // whole media if that is shorter. It is given Position 1 and appended to
                       // the list.
                       if (parameter == null)
                       {
                           long duration = playbackController.Duration.Ticks;
                           long defaultDuration = 20000000;
                           if (duration < defaultDuration)
                           {
                               defaultDuration = duration;
                           }
                           SubtitleItem subtitleItem = new SubtitleItem(this, true, true);
                           subtitleItem.IsInit = true;
                           subtitleItem.Position = 1;
                           subtitleItem.StartTime = 0;
                           subtitleItem.EndTime = subtitleItem.StartTime + defaultDuration;
                           subtitleItem.Text = "";
                           subtitleItems.Add(subtitleItem);

                           playbackController.AddSubtitle(subtitleItem);
                           // The default isSetPos is true, so selecting also seeks the player just
                           // past time 0 and scrolls the edit control to the item.
                           SetSelector(subtitleItem);

                           subtitlePropertyViewModel.ApplyProperty(subtitleItem, false, false);
                           subtitleItem.IsInit = false;
                       }
                       else
                       {
                           SubtitleItem subtitleItem = parameter as SubtitleItem;
                           if (subtitleItem != null)
                           {
                               // Items after the anchor move one Position down, to make room for
                               // the new item at index + 1.
                               int index = SubtitleItems.IndexOf(subtitleItem);
                               int i = 0;
                               foreach (SubtitleItem item in SubtitleItems)
                               {
                                   if (i > index)
                                   {
                                       item.Position++;
                                   }
                                   i++;
                               }
                               
                               // restTime is the free time after the anchor: up to the next item's
                               // start, or up to the media end when the anchor is the last item.
                               long restTime = (index == SubtitleItems.Count() - 1) ? (playbackController.Duration.Ticks - SubtitleItems.ElementAt(index).EndTime) : (SubtitleItems.ElementAt(index + 1).StartTime - SubtitleItems.ElementAt(index).EndTime);
                               long defaultDuration = 20000000;
                               long defaultMargin = 5000000;
                               bool isInterval = true;
                               // Default length 2 s with a 0.5 s margin on each side. If the gap
                               // is at most 1 s, the new item fills it with no margins. Example: a
                               // 0.8 s gap gives a 0.8 s item starting right at the anchor's end.
                               if (restTime <= 2 * defaultMargin)//not set margin
                               {
                                   defaultDuration = restTime;
                                   isInterval = false;
                               }
                               else
                                   if (restTime < 2 * defaultMargin + defaultDuration)
                               {
                                   // Gaps between 1 s and 3 s keep both margins and shrink the
                                   // item. Example: a 2 s gap gives a 1 s item that starts 0.5 s
                                   // after the anchor and ends 0.5 s before the next item.
                                   defaultDuration = restTime - 2 * defaultMargin;
                               }
                               SubtitleItem newItem = new SubtitleItem(this, false, true);
                               newItem.IsInit = true;
                               newItem.Position = index + 2;
                               // The item is inserted at index + 1 with Position index + 2, which
                               // keeps Position equal to index plus one.
                               newItem.StartTime = SubtitleItems.ElementAt(index).EndTime + (isInterval ? defaultMargin : 0);
                               newItem.EndTime = newItem.StartTime + defaultDuration;
                               newItem.Text = "";
                               subtitleItems.Insert(index + 1, newItem);
                               playbackController.AddSubtitle(newItem);

                               ClearAllSelectors();
                               SetSelector(newItem);

                               subtitlePropertyViewModel.ApplyProperty(newItem, false, false);
                               newItem.IsInit = false;
                           }
                       }

                       UpdateSubtileCount();
                   }
                };

            }
        }

        /// <summary>
        /// Deletes the item with renumbering, then records a Delete undo action and ends it with
        /// EndAction(true). A parameter that is not a SubtitleItem is ignored.
        /// </summary>
        public ICommand DeleteItemCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (object a) => { return true; },
                    ExecuteCallback = (object parameter) =>
                    {
                    SubtitleItem subtitleItem = parameter as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            DeleteItem(subtitleItem, true);
                            // The undo action is recorded after the item has been removed, so it
                            // sees the item in its deleted state.
                            subtitleItem.StartAction(UndoType.Delete);
                            subtitleItem.EndAction(true);
                        }
                    }
                };
            }
        }


        /// <summary>
        /// Moves an item one place earlier by swapping Positions with its predecessor and then
        /// moving it in the list. It is unavailable for Position 1 or a non-item parameter.
        /// </summary>
        public ICommand UpCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (object parameter) =>
                    {
                        SubtitleItem subtitleItem = parameter as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            if (subtitleItem.Position != 1)
                            {
                                return true;
                            }
                            return false;
                        }
                        return false;
                    },
                    ExecuteCallback = (object parameter) =>
                    {
                        SubtitleItem subtitleItem = parameter as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            // Example: an item at Position 3. The item at index 1 becomes Position
                            // 3, this item becomes Position 2, and it is reinserted at index 1.
                            SubtitleItems.ElementAt((int)subtitleItem.Position - 2).Position++;
                            subtitleItem.Position--;

                            subtitleItems.Remove(subtitleItem);
                            subtitleItems.Insert((int)subtitleItem.Position - 1, subtitleItem);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Moves an item one place later, the mirror of UpCommand. It is unavailable when the item
        /// is already last, meaning its Position equals Count.
        /// </summary>
        public ICommand DownCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (object parameter) =>
                    {
                        SubtitleItem subtitleItem = parameter as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            if (subtitleItem.Position != subtitleItems.Count)
                            {
                                return true;
                            }
                            return false;
                        }
                        return false;
                    },
                    ExecuteCallback = (object parameter) =>
                    {
                        SubtitleItem subtitleItem = parameter as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            // Example: an item at Position 2 out of 4. The item at index 2 becomes
                            // Position 2, this item becomes Position 3, and it is reinserted at
                            // index 2.
                            SubtitleItems.ElementAt((int)subtitleItem.Position).Position--;
                            subtitleItem.Position++;

                            subtitleItems.Remove(subtitleItem);
                            subtitleItems.Insert((int)subtitleItem.Position - 1, subtitleItem);
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Checks a candidate start time against limits taken from the neighbours by Position. The
        /// lower bound is the previous item's StartTimeFrame, or -1 for the first item. The upper
        /// bound is the next item's EndTimeFrame, or TotalFrameCount + 1 for the last item. Both
        /// bounds are strict, and the upper one is reduced by 1.
        /// </summary>
        public bool CanSetStartTime(SubtitleItem subtitleItem, long time)
        {
            int i = (int)subtitleItem.Position;
            long start = -1, end = playbackController.TotalFrameCount + 1;
            if (i > 1 && i < subtitleItems.Count + 2)
            {
                start = subtitleItems.ElementAt(i - 2).StartTimeFrame;
            }

            if (i < subtitleItems.Count)
            {
                end = subtitleItems.ElementAt(i).EndTimeFrame;
            }


            // Example: previous start 10 and next end 100 allow times from 11 to 98. For the last
            // item with TotalFrameCount 500, times up to 499 pass.
            if (time > start && time < (end - 1))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets an item's start and resolves overlaps. The previous item's end is pulled back to
        /// time, the next item's start is pushed to time + 1, and this item's end is kept after its
        /// new start. Every changed item goes into one undo operation. Pass undoStarted true when
        /// the caller has already called StartAction on the item.
        /// </summary>
        public void SetStartTime(SubtitleItem subtitleItem, long time, bool undoStarted = false)
        {
            var op = new UndoRedoOperation();

            #region check overlap
            // Neighbours are found by Position, so this relies on Position matching the list
            // order.
            int i = (int)subtitleItem.Position;
            long dur = playbackController.TotalFrameCount;

            long start = subtitleItem.StartTimeFrame;
            long end = subtitleItem.EndTimeFrame;
            if (i > 1)
            {
                SubtitleItem preItem = subtitleItems.ElementAt(i - 2);
                long preStart = preItem.StartTimeFrame;
                long preEnd = preItem.EndTimeFrame;
                // Example: previous item [0,50], and the new start is 30. Its end becomes 30, so
                // it stops where this item now begins.
                if (time < preEnd)
                {
                    preItem.StartAction(UndoType.PropertyChanged);
                    preItem.EndTimeFrame = time;
                    if (preItem.EndAction(false))
                    {
                        op.Items.Add(preItem);
                    }
                }
            }

            start = time;
            if (i < subtitleItems.Count)
            {
                SubtitleItem nextItem = subtitleItems.ElementAt(i);
                long nextStart = nextItem.StartTimeFrame;
                long nextEnd = nextItem.EndTimeFrame;
                // Example: the next item starts at 60, and the new start is 60. Since 61 > 60, the
                // next item's start becomes 61.
                if ((time + 1) > nextStart)
                {
                    nextItem.StartAction(UndoType.PropertyChanged);
                    nextItem.StartTimeFrame = time + 1;
                    if (nextItem.EndAction(false))
                    {
                        op.Items.Add(nextItem);
                    }
                }
            }

            // Keeps at least one unit of length. Example: end 80 and new start 90 give end 91.
            if (end <= start)
            {
                end = start + 1;
            }

            // When undoStarted is true, the caller has already opened this item's undo action, so
            // only EndAction is called here.
            if (!undoStarted)
            {
                subtitleItem.StartAction(UndoType.PropertyChanged);
            }

            subtitleItem.StartTimeFrame = start;
            subtitleItem.EndTimeFrame = end;
            if (subtitleItem.EndAction(false))
            {
                op.Items.Add(subtitleItem);
            }

            if (op.Items.Count > 0)
            {
                SubtitleEditHistory.AddHistory(op);
            }
            #endregion

            // Editing an unselected item makes it the only selection without moving the playhead.
            if (!subtitleItem.IsSelected)
            {
                ClearAllSelectors();
                SetSelector(subtitleItem, false);
            }
        }

        /// <summary>
        /// Sets the item's start to the current playhead time, and is enabled only when
        /// CanSetStartTime accepts that time.
        /// </summary>
        public ICommand SetStartTimeCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (object parameter) =>
                    {
                        SubtitleItem subtitleItem = parameter as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            return CanSetStartTime(subtitleItem, CurrentTime);
                        }
                        return false;
                    },
                    ExecuteCallback = (object parameter) =>
                    {
                        SubtitleItem subtitleItem = parameter as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            SetStartTime(subtitleItem, CurrentTime);
                        }
                    }
                };
            }
        }


        /// <summary>
        /// Same neighbour bounds as CanSetStartTime, but here the lower bound is reduced by 1 and
        /// the upper one is not. Example: previous start 10 and next end 100 allow end times from
        /// 12 to 99.
        /// </summary>
        public bool CanSetEndTime(SubtitleItem subtitleItem, long time)
        {
            int i = (int)subtitleItem.Position;
            long start = -1, end = playbackController.TotalFrameCount + 1;
            if (i > 1 && i < subtitleItems.Count + 2)
            {
                start = subtitleItems.ElementAt(i - 2).StartTimeFrame;
            }

            if (i < subtitleItems.Count)
            {
                end = subtitleItems.ElementAt(i).EndTimeFrame;
            }


            // Both comparisons are strict. For the first item the lower bound is -1 + 1 = 0, so
            // the time must be at least 1.
            if (time > (start + 1) && time < end)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets an item's end and resolves overlaps. The previous item's end is pulled back to time
        /// - 1, the next item's start is pushed to time, and this item's start is kept before its
        /// new end. Every changed item goes into one undo operation, and undoStarted works as in
        /// SetStartTime.
        /// </summary>
        public void SetEndTime(SubtitleItem subtitleItem, long time, bool undoStarted = false)
        {
            var op = new UndoRedoOperation();

            #region check overlap
            int i = (int)subtitleItem.Position;
            long dur = playbackController.TotalFrameCount;

            long start = subtitleItem.StartTimeFrame;
            long end = subtitleItem.EndTimeFrame;
            if (i > 1)
            {
                SubtitleItem preItem = subtitleItems.ElementAt(i - 2);
                long preStart = preItem.StartTimeFrame;
                long preEnd = preItem.EndTimeFrame;
                // Example: previous item ends at 50, and the new end is 40. Since 39 < 50, the
                // previous item's end becomes 39.
                if ((time - 1) < preEnd)
                {
                    preItem.StartAction(UndoType.PropertyChanged);
                    preItem.EndTimeFrame = time - 1;
                    if (preItem.EndAction(false))
                    {
                        op.Items.Add(preItem);
                    }
                }
            }

            end = time;
            if (i < subtitleItems.Count)
            {
                SubtitleItem nextItem = subtitleItems.ElementAt(i);
                long nextStart = nextItem.StartTimeFrame;
                long nextEnd = nextItem.EndTimeFrame;
                // Example: the next item starts at 60, and the new end is 70. The next item now
                // starts at 70, so the two items touch without overlapping.
                if (time > nextStart)
                {
                    nextItem.StartAction(UndoType.PropertyChanged);
                    nextItem.StartTimeFrame = time;
                    if (nextItem.EndAction(false))
                    {
                        op.Items.Add(nextItem);
                    }
                }
            }

            // Keeps at least one unit of length. Example: start 90 and new end 85 give start 84.
            if (start >= end)
            {
                start = end - 1;
            }

            if (!undoStarted)
            {
                subtitleItem.StartAction(UndoType.PropertyChanged);
            }
            
            subtitleItem.StartTimeFrame = start;
            subtitleItem.EndTimeFrame = end;
            if (subtitleItem.EndAction(false))
            {
                op.Items.Add(subtitleItem);
            }

            if (op.Items.Count > 0)
            {
                SubtitleEditHistory.AddHistory(op);
            }
            #endregion

            if (!subtitleItem.IsSelected)
            {
                ClearAllSelectors();
                SetSelector(subtitleItem, false);
            }
        }

        /// <summary>
        /// Sets the item's end to the current playhead time, and is enabled only when CanSetEndTime
        /// accepts that time.
        /// </summary>
        public ICommand SetEndTimeCommand
        {
            get
            {
                return new GenericCommand
                {
                    CanExecuteCallback = (object parameter) =>
                    {
                        SubtitleItem subtitleItem = parameter as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            return CanSetEndTime(subtitleItem, CurrentTime);
                        }
                        return false;
                    },
                    ExecuteCallback = (object parameter) =>
                    {
                        SubtitleItem subtitleItem = parameter as SubtitleItem;
                        if (subtitleItem != null)
                        {
                            SetEndTime(subtitleItem, CurrentTime);
                        }
                    }
                };
            }
        }
        #endregion

    }
}
