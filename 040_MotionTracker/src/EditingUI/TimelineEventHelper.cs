/*
 * Drives the interactive side of a video-editing timeline view: dragging the time cursor and the
 * mark-in and mark-out flags, rectangle selection of clips, wheel zoom and scrolling, keeping the
 * scroll viewers aligned, and dragging clips within the timeline or onto it. AttachUIEvent finds
 * the named parts of the view, subscribes the handlers and sets the zoom floor, and DetachUIEvent
 * removes the subscriptions again. Cursor and flag drags run on fast DispatcherTimers that poll
 * the pointer while it is captured. They turn pixel positions into times through TimeLineConstant
 * and write those times into the TimelineViewModel. Drag-and-drop keeps its per-drag state in
 * fields that OnDragEnter and OnDragOver fill, OnDrop consumes and ClearDragResources resets. A
 * drop is applied inside an undo history transaction and announced through published events.
 */
namespace MotionTracker.EditingUI
{
    using System.Management;
    using System.Threading;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Linq;
    using SelleVan.Editing;
    using SelleVan.Editing.Extensions;
    using SelleVan.Movie.Interface;
    using SelleVan.Common;
    using SelleVan.Assets.Interface;
    using System.Windows.Interop;
    using MotionTracker.EditingView;
    using SelleVan.EffectProperties.Interface;

    /// <summary>
    /// Implements both the timeline's event helper and its drag-and-drop handler. One instance
    /// therefore holds the timer, selection and drop state that all the handlers below share, and
    /// it is bound to a single view model for its whole life.
    /// </summary>
    public class TimelineEventHelper : IEventHelper, IDragDropHandler
    {
        /// <summary>
        /// View model that every handler reads and writes: zoom, current time, marks, selection and
        /// undo history. It is set once in the constructor.
        /// </summary>
        private readonly TimelineViewModel timelineVM;
        /// <summary>
        /// Polling interval in milliseconds that SelectTimerInterval gives a drag timer while the
        /// pointer is outside the time bar viewport. LONG_DRAG_TIME is used inside it. Both are 2
        /// here, so either branch gives a 2 ms tick.
        /// </summary>
        internal const int SHORT_DRAG_TIME = 2;
        internal const int LONG_DRAG_TIME = 2;
        internal const int SHORT_TRACK_TIME = 5;
        /// <summary>
        /// Root of the timeline view. Every part lookup through FindName starts here, so the named
        /// elements must be in its name scope.
        /// </summary>
        private FrameworkElement timeline;
        /// <summary>
        /// Scroll viewer that holds the track content, set by AttachUIEvent. Zoom setup, drop
        /// hit-testing and focus after adding items all read it, so AttachUIEvent must run before
        /// them.
        /// </summary>
        private ScrollViewer trackContentViewer;
        /// <summary>
        /// Pixels reserved for the vertical scroll bar when working out how much width the tracks
        /// can use. AttachUIEvent fixes it at 20.
        /// </summary>
        private double trackContentViewerVerticalScrollBarWidth;
        /// <summary>
        /// Polling timer for dragging the time cursor, created on the first drag and then kept.
        /// Reusing it means its Tick handler is only subscribed once.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timeCursorTimer;
        /// <summary>
        /// Polling timer for the mark-in and mark-out flags. One timer serves both flags, and
        /// _isMoveMarkIn says which one it moves.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer markInFlagTimer;
        /// <summary>
        /// Pixel distance between the pointer and the dragged flag at press time. It is subtracted
        /// on every tick, so the flag keeps its grab point instead of jumping under the pointer.
        /// </summary>
        private double _markInMoveDelta;
        /// <summary>
        /// True while the mark-in flag is being dragged, false for mark-out. It is set on press and
        /// read by StartMoveMarkInMarkOut, by the tick and by MoveMarkIn.
        /// </summary>
        private bool _isMoveMarkIn;
        /// <summary>
        /// Pixel distance between the pointer and the time cursor at press time. Example: the
        /// cursor is drawn at 200 px and pressed at 205 px, giving 5, so a later pointer at 305 px
        /// asks for 300 px.
        /// </summary>
        private double mouseDownDelta;
        /// <summary>
        /// Adorner that draws the insertion line during drags. It is created in AttachUIEvent and
        /// detached in DetachUIEvent.
        /// </summary>
        private DraggingLineAdroner _insertLine;
        /// <summary>
        /// Set by OnDragEnter when the drag carries DragAssets or a MoveItem. While it is false,
        /// OnDragOver only answers with the Link effect.
        /// </summary>
        private bool _isValidDropObjects;
        /// <summary>
        /// True from the press that starts a rectangle selection until FinishRectSelect. It guards
        /// the move, release, capture-lost and tool-change handlers.
        /// </summary>
        private bool _isSelecting;
        /// <summary>
        /// Selection rectangle adorner, created on the first press and reused afterwards. It is
        /// added to the adorner layer on each press and removed in FinishRectSelect.
        /// </summary>
        private RectangleSelectAdorner _rectSelectAdorner;
        /// <summary>
        /// Half-second one-shot timer that restores the arrow cursor after ForceForbiddenCursor.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _cursorTimer;
        /// <summary>
        /// Payload of a move inside the timeline. It is read from the drag data once and cached
        /// until MoveItems or ClearDragResources clears it.
        /// </summary>
        private MoveItem _moveItem;
        /// <summary>
        /// Items being added from outside the timeline. Only the type of the first entry decides
        /// which track accepts them.
        /// </summary>
        private List<DraggingItem> _addItems;
        /// <summary>
        /// Data object of the drop, kept until AddItems builds the items from it.
        /// </summary>
        private IDataObject _dropData;
        /// <summary>
        /// Track under the pointer, as found by the last IsReasonableEvent. UpdateAllowDragStatus
        /// may redirect it to a video track's audio track.
        /// </summary>
        private TrackViewModel _targetTrack;
        /// <summary>
        /// Final pixel offset of the drag after clamping and magnet snapping. MoveItems and
        /// AddItems turn it into a time.
        /// </summary>
        private double _orginalOffset;
        /// <summary>
        /// Number of track positions between the target track and the track the move started from.
        /// </summary>
        private int _trackOffset;
        /// <summary>
        /// Offset under the pointer at the last drag event. The next event compares against it to
        /// notice a pointer that has not moved.
        /// </summary>
        private double _adjustOffset;
        /// <summary>
        /// True when some added item carries its own audio. It is passed to QueryCanDrop so the
        /// track can take that stream into account.
        /// </summary>
        private bool _hasAddtionalAudioStream;
        /// <summary>
        /// Insert, Overlay or Swap, chosen from the modifier keys in IsReasonableEvent.
        /// ClearDragResources resets it to Insert.
        /// </summary>
        private TrackOperateMode _operateMode;
        /// <summary>
        /// Move, AddNew or None for the current drag. The drag handlers set it from the payload,
        /// and UpdateAllowDragStatus may then lower it to None.
        /// </summary>
        private DragStatus _dragStatus;
        /// <summary>
        /// Objects whose magnet indicators are hidden on every drag tick and when the cursor is
        /// released. The list starts empty.
        /// </summary>
        private List<IMagneticObject<long>> magneticObjList = new List<IMagneticObject<long>>();

        /// <summary>
        /// Only stores the view and view model and prepares the cursor-restore timer. No events are
        /// hooked until AttachUIEvent is called.
        /// </summary>
        public TimelineEventHelper(FrameworkElement timelineUI, TimelineViewModel timelineViewModel)
        {
            timeline = timelineUI;            
            timelineVM = timelineViewModel;
            _cursorTimer = new System.Windows.Threading.DispatcherTimer();
            // 0.5 s is how long the forbidden cursor stays forced after the last
            // ForceForbiddenCursor call.
            _cursorTimer.Interval = TimeSpan.FromSeconds(0.5);
            _cursorTimer.Tick += new EventHandler(_cursorTimer_Tick);   
        }

        #region Event Handlers

        /// <summary>
        /// Ends a time cursor drag. Releasing capture makes the tick's IsMouseCaptured check fail,
        /// and stopping the timer ends the polling.
        /// </summary>
        private void timeCursor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);     
            if (null != timeCursorTimer)
            {
                timeCursorTimer.Stop();
            }

            if (this.magneticObjList != null)
            {
                foreach (IMagneticObject<long> magenticObj in this.magneticObjList)
                {
                    magenticObj.HideMagnetIndicator(TimelineMagnetAction.Normal);
                }
            }
            // Pairs with the true set on press, so cursor notifications pass again.
            EditingViewSolution.Manager.CurrentTimeline.IgnoreCursorNotify = false;
            e.Handled = true;
        }

        /// <summary>
        /// Starts a time cursor drag: it records the grab offset, captures the pointer on the
        /// cursor and starts the polling timer that moves it. If the time bar content container is
        /// not found, nothing starts.
        /// </summary>
        private void timeCursor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Grid tickGrid = timeline.FindName("TimeBarContentContainer") as Grid;
            if (tickGrid == null)
            {
                return;
            }

            // The cursor is drawn at CurrentTime converted to pixels at the current zoom. The
            // difference between that and the pointer is kept in mouseDownDelta.
            mouseDownDelta = System.Windows.Input.Mouse.GetPosition(tickGrid).X - TimeLineConstant.ConvertTimeToUIWidth((double)timelineVM.Zoom, timelineVM.CurrentTime);
            Mouse.Capture(sender as UIElement);
            // The timer is created on the first drag only, so repeated drags share one timer and
            // never add a second Tick handler.
            if (null == timeCursorTimer)
            {
                timeCursorTimer = new System.Windows.Threading.DispatcherTimer();
                // 2 ms makes the polling nearly continuous. SelectTimerInterval sets the interval
                // again on every tick.
                timeCursorTimer.Interval = TimeSpan.FromMilliseconds(2);
                timeCursorTimer.Tick += new EventHandler(timeCursorTimer_Tick);
            }
            timeCursorTimer.Start();

            // Set while dragging so the timeline ignores cursor notifications. It is cleared on
            // release.
            EditingViewSolution.Manager.CurrentTimeline.IgnoreCursorNotify = true;
            e.Handled = true;
        }

        /// <summary>
        /// Runs every few milliseconds while the cursor is dragged. It reads the pointer itself, so
        /// the drag keeps going without depending on mouse move events.
        /// </summary>
        private void timeCursorTimer_Tick(object sender, EventArgs e)
        {
            if (this.magneticObjList != null)
            {
                foreach (IMagneticObject<long> magnetObj in this.magneticObjList)
                {
                    magnetObj.HideMagnetIndicator(TimelineMagnetAction.Normal);
                }
            }

            // If the button was released without the up handler running, the drag is ended here:
            // capture is dropped and the timer stops.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                Mouse.Capture(null);
                if (null != timeCursorTimer)
                {
                    timeCursorTimer.Stop();
                }
                return;
            }

            Grid tickGrid = timeline.FindName("TimeTickGrid") as Grid;
            UIElement timeCursor = timeline.FindName("TimeCursor") as UIElement;
            if (null == tickGrid || null == timeCursor)
            {
                return;
            }

            // Another element holds capture, so this tick does nothing. The timer keeps running
            // until the button is released.
            if (!timeCursor.IsMouseCaptured)
            {
                return;
            }

            // Subtracting the grab offset keeps the grabbed point of the cursor under the pointer.
            double requiredPositionX = System.Windows.Input.Mouse.GetPosition(tickGrid).X - mouseDownDelta;

            MoveTimeCursor(requiredPositionX);
            // Chosen again on every tick, because the pointer may have crossed the edge of the
            // time bar viewport since the last tick.
            SelectTimerInterval(timeCursorTimer);
        }
        /// <summary>
        /// Makes the hover marker follow the pointer over the tracks. The margin is the pointer's x
        /// within the scroll viewer, so the marker is placed in viewport coordinates.
        /// </summary>
        private void timelineTracks_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ScrollViewer timelineContentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            FrameworkElement cursorMarker = timeline.FindName("CursorMarker") as FrameworkElement;
            if (timelineContentTrackScrollViewer == null || cursorMarker == null)
            {
                return;
            }

            // While the roll marker is shown, the hover marker is collapsed and not moved.
            if (this.timelineVM.IsRollMarkerVisible)
            {
                cursorMarker.Visibility = Visibility.Collapsed;
                return;
            }

            double viewportWidth = timelineContentTrackScrollViewer.ViewportWidth;
            double viewportHeight = timelineContentTrackScrollViewer.ViewportHeight;

            double x = e.GetPosition(timelineContentTrackScrollViewer).X;
            double y = System.Windows.Input.Mouse.GetPosition(timelineContentTrackScrollViewer).Y;
            // The right bound subtracts the marker's own width so the marker never overflows the
            // viewport. Example: an 800 px viewport and a 2 px marker accept x from 0 to 798.
            // Outside that range the marker keeps its last place and visibility.
            if (x >= 0 && x <= viewportWidth - cursorMarker.ActualWidth && y >= 0 && y<=viewportHeight)
            {
                var margin = new Thickness(x, 0, 0, 0);
                cursorMarker.Margin = margin;
                cursorMarker.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Same hover tracking over the time bar. The margin is updated either way, but the marker
        /// is only made visible when ProjectManager has a non-empty current video name.
        /// </summary>
        private void timeBarScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ScrollViewer timeBarScrollViewer = (ScrollViewer)sender;
            FrameworkElement cursorMarker = timeline.FindName("CursorMarker") as FrameworkElement;
            if (cursorMarker == null)
            {
                return;
            }
            double viewportWidth = timeBarScrollViewer.ViewportWidth;
            double viewportHeight = timeBarScrollViewer.ViewportHeight;

            double x = e.GetPosition(timeBarScrollViewer).X;
            double y = Mouse.GetPosition(timeBarScrollViewer).Y;
            if (x >= 0 && x <= viewportWidth - cursorMarker.ActualWidth && y >= 0 && y <= viewportHeight)
            {
                var margin = new Thickness(x, 0, 0, 0);
                cursorMarker.Margin = margin;
                if (!String.IsNullOrEmpty(ProjectManager.Instance.CurVideoName))
                {
                    cursorMarker.Visibility = Visibility.Visible;
                }             
            }
        }

        /// <summary>
        /// Recomputes the zoom floor when the track viewer is resized. pixelWidthPerSecond is the
        /// width of the whole scrollable time at zoom 1, so usable width divided by it is the zoom
        /// at which everything just fits; MinZoom stores its base-2 log. Example: 800 px usable and
        /// 3200 px at zoom 1 give 0.25, so MinZoom is -2.
        /// </summary>
        private void trackContentViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            double pixelWidthPerSecond = TimeLineConstant.ConvertTimeToUIWidth(1.0, TimeLineConstant.GetScrollViewerTime(timelineVM.DurationWithInvisilbleItems, FrameRate));
            // The viewport width is adjusted by the size change reported in the event, which gives
            // the width the viewport is expected to have after the resize.
            double minZoomRatio = ((sender as ScrollViewer).ViewportWidth + e.NewSize.Width - e.PreviousSize.Width) / pixelWidthPerSecond;
            // A zero or negative ratio has no usable logarithm. In that case the viewer's actual
            // width minus the scroll bar allowance is used instead.
            if (minZoomRatio <= 0)
            {
                minZoomRatio = (this.trackContentViewer.ActualWidth - this.trackContentViewerVerticalScrollBarWidth) / pixelWidthPerSecond;
            }
            timelineVM.MinZoom = Math.Log(minZoomRatio, 2.0);
        }
        /// <summary>
        /// Subscribed to the time editor's ValueChanged only while a value is being dragged. Each
        /// dragged value then scrolls the tracks so the time cursor stays in view.
        /// </summary>
        private void EditorValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollKeepTimeCursorVisible();
        }
        /// <summary>
        /// Frame rate from the current editing settings. It is used to size the scrollable time
        /// range.
        /// </summary>
        private double FrameRate
        {
            get
            {
                return EditingViewSolution.Current.Setting.FrameRate.DoubleValue;
            }
        }
        /// <summary>
        /// Keeps the other scroll viewers aligned with the track content: vertical scrolling moves
        /// the track headers, and horizontal scrolling moves the time bar. Each axis is copied only
        /// when it actually changed.
        /// </summary>
        private void TrackContentViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            FrameworkElement timelineViewer = (FrameworkElement)sender;

            ScrollViewer headerScrollViewer = timelineViewer.FindName("Timeline_HeaderTrackScrollViewer") as ScrollViewer;
            ScrollViewer timeBarScrollViewer = timelineViewer.FindName("TimeBarContainer") as ScrollViewer;
            if (null == headerScrollViewer || null == timeBarScrollViewer)
            {
                return;
            }

            if (e.VerticalChange != 0)
            {
                headerScrollViewer.ScrollToVerticalOffset(e.VerticalOffset);
            }
            if (e.HorizontalChange != 0)
            {
                timeBarScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
        }

        /// <summary>
        /// Hides the hover marker while the time cursor is dragged with the left button down.
        /// </summary>
        private void TimeCursorMouseMove(object sender, MouseEventArgs e)
        {
            FrameworkElement cursorMarker = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
            if (cursorMarker == null)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                cursorMarker.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// A press on the tick grid suppresses cursor notifications and hides the hover marker. The
        /// matching release restores both.
        /// </summary>
        private void TimeTickGridPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement cursorMarker = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
            if (cursorMarker == null)
            {
                return;
            }

            EditingViewSolution.Manager.CurrentTimeline.IgnoreCursorNotify = true;
            cursorMarker.Visibility = Visibility.Hidden;
        }

        private void TimeTickGridPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement cursorMarker = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
            if (cursorMarker == null)
            {
                return;
            }
            EditingViewSolution.Manager.CurrentTimeline.IgnoreCursorNotify = false;
            cursorMarker.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Over the tick grid, the marker is hidden during a left-button drag and shown otherwise.
        /// </summary>
        private void TimeTickGridPreviewMouseMove(object sender, MouseEventArgs e)
        {
            FrameworkElement cursorMarker = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
            if (cursorMarker == null)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                cursorMarker.Visibility = Visibility.Hidden;
            }
            else
            {
                cursorMarker.Visibility = Visibility.Visible;   
            }
        }

        /// <summary>
        /// Hides the hover marker while the time editor is dragged.
        /// </summary>
        private void TimeDisplayerMouseMove(object sender, MouseEventArgs e)
        {
            FrameworkElement cursorMarker = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
            if (cursorMarker == null)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                cursorMarker.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// ValueChanged is hooked only for the length of a drag, and TimeDisplayerDragCompleted
        /// removes it again. Typed edits go through TimeDisplayerTextInput instead.
        /// </summary>
        private void TimeDisplayerDragStarted(object sender, RoutedEventArgs e)
        {
            ((RangeBase)sender).ValueChanged += EditorValueChanged;
        }
        private void TimeDisplayerDragCompleted(object sender, RoutedEventArgs e)
        {
            ((RangeBase)sender).ValueChanged -= EditorValueChanged;
        }
        /// <summary>
        /// Text entry in the time editor scrolls to keep the time cursor visible, just as a drag
        /// does.
        /// </summary>
        private void TimeDisplayerTextInput(object sender, RoutedEventArgs e)
        {
            ScrollKeepTimeCursorVisible();
        }

        private void TimeDisplayerValueEditStart(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Ends a rectangle selection on release. FinishRectSelect runs before capture is released,
        /// so the capture-lost handler is already unsubscribed and _isSelecting is false; the
        /// selection cannot be finished twice.
        /// </summary>
        private void timelineTracks_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (timelineVM.SelectedTool == ToolButtonValue.BtnSelectSecond)
            {
                if (_isSelecting)
                {
                    UIElement timelineTracks = sender as UIElement;
                    FinishRectSelect(timelineTracks);
                    if (timelineTracks.IsMouseCaptured)
                    {
                        timelineTracks.ReleaseMouseCapture();
                    }
                }
            }
        }

        /// <summary>
        /// Grows the selection rectangle while the button is held, updating the selection as it
        /// goes.
        /// </summary>
        private void timelineTracks_PreviewMouseMove_Selection(object sender, MouseEventArgs e)
        {
            if (timelineVM.SelectedTool == ToolButtonValue.BtnSelectSecond)
            {
                if (_isSelecting)
                {
                    FrameworkElement timelineTracks = sender as FrameworkElement;
                    if (timelineTracks != null)
                    {
                        Point pos = Mouse.GetPosition(timelineTracks);

                        // The end point is clamped to the track area, so the rectangle never
                        // reaches past it. Example: a pointer at x -15 over a 2000 px wide area
                        // gives 0.
                        pos.X = Math.Min(timelineTracks.ActualWidth, Math.Max(0, pos.X));
                        pos.Y = Math.Min(timelineTracks.ActualHeight, Math.Max(0, pos.Y));

                        // Selection and scrolling only run again on a real change, because
                        // updating walks every track and every item.
                        if (pos.X != _rectSelectAdorner.EndPoint.X || pos.Y != _rectSelectAdorner.EndPoint.Y)
                        {
                            _rectSelectAdorner.EndPoint = pos;
                            UpdateRectSelect();
                            // Scrolls so the clamped end point stays visible, which lets the
                            // selection extend beyond the current viewport.
                            ScrollTimelineHorizontal(pos.X);
                            ScrollTimelineVertical(pos.Y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts a rectangle selection when the select tool is active. It places a zero-size
        /// rectangle at the pointer, captures the pointer and replaces the current selection.
        /// </summary>
        private void timelineTracks_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (timelineVM.SelectedTool == ToolButtonValue.BtnSelectSecond)
            {
                UIElement timelineTracks = sender as UIElement;
                Point pos = Mouse.GetPosition(timelineTracks);

                // GetAdornerLayer returns null when no adorner layer is above the element, and the
                // Add call below needs one.
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(timelineTracks);

                if (null == _rectSelectAdorner)
                {
                    _rectSelectAdorner = new RectangleSelectAdorner(timelineTracks, Brushes.Black, Brushes.White, 2.0, 1.0);
                }

                layer.Add(_rectSelectAdorner);
                _rectSelectAdorner.StartPoint = pos;
                _rectSelectAdorner.EndPoint = pos;

                _isSelecting = true;
                timelineTracks.CaptureMouse();
                // Watching capture lets a lost capture end the selection even when no release
                // reaches this element. FinishRectSelect removes this handler again.
                timelineTracks.IsMouseCapturedChanged += new DependencyPropertyChangedEventHandler(timelineTracks_IsMouseCapturedChanged);

                BeginRectSelect();
            }
        }

        /// <summary>
        /// Ends the selection when capture is lost while selecting with the select tool active.
        /// </summary>
        private void timelineTracks_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (timelineVM.SelectedTool == ToolButtonValue.BtnSelectSecond)
            {
                if (_isSelecting && !(bool)(e.NewValue))
                {
                    FinishRectSelect(sender as UIElement);
                }
            }
        }
        /// <summary>
        /// Release handler shared by both flags. It ends polling, lets cursor notifications pass
        /// again, publishes ResetMarkIn and commits the undo transaction opened on press, so the
        /// whole drag is one undo step.
        /// </summary>
        private void markInFlag_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);
            if (null != markInFlagTimer)
            {
                markInFlagTimer.Stop();
            }
            EditingViewSolution.Manager.CurrentTimeline.IgnoreCursorNotify = false;
            EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.ResetMarkIn, null, 0, -1));
            timelineVM.UndoHistory.Commit();
            e.Handled = true;
        }

        /// <summary>
        /// Starts dragging the mark-in flag. The undo transaction opened here is committed by
        /// markInFlag_MouseLeftButtonUp.
        /// </summary>
        private void markInFlag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isMoveMarkIn = true;
            Mouse.Capture(sender as UIElement);
            StartMoveMarkInMarkOut();
            timelineVM.UndoHistory.Start("MarkIn");
            e.Handled = true;
        }

        /// <summary>
        /// Same as the mark-in press, but with _isMoveMarkIn false, so the shared timer moves
        /// MarkOut.
        /// </summary>
        private void markOutFlag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isMoveMarkIn = false;
            Mouse.Capture(sender as UIElement);
            StartMoveMarkInMarkOut();
            timelineVM.UndoHistory.Start("MarkOut");
            e.Handled = true;
        }

        /// <summary>
        /// Common start of a flag drag. It records the grab offset for the flag being moved, starts
        /// the polling timer, hides the hover marker and publishes StartMarkInMarkOutMove. If the
        /// time bar content container is not found it returns before doing any of this, but the
        /// caller still opens its undo transaction.
        /// </summary>
        private void StartMoveMarkInMarkOut()
        {
            Grid tickGrid = timeline.FindName("TimeBarContentContainer") as Grid;
            if (tickGrid == null)
            {
                return;
            }
            // The grab offset is measured from MarkIn or MarkOut depending on the pressed flag, so
            // _isMoveMarkIn must be set before this call.
            this._markInMoveDelta = Mouse.GetPosition(tickGrid).X - TimeLineConstant.ConvertTimeToUIWidth((double)timelineVM.Zoom, _isMoveMarkIn ? timelineVM.MarkIn : timelineVM.MarkOut);
            if (null == markInFlagTimer)
            {
                markInFlagTimer = new System.Windows.Threading.DispatcherTimer();
                // Created once, like the cursor timer. SelectTimerInterval sets the interval again
                // on every tick.
                markInFlagTimer.Interval = TimeSpan.FromMilliseconds(2);
                markInFlagTimer.Tick += new EventHandler(markInFlagTimer_Tick);
            }
            FrameworkElement cursorMarker = timeline.FindName("CursorMarker") as FrameworkElement;
            if (cursorMarker != null)
            {
                cursorMarker.Visibility = Visibility.Hidden;
            }
            markInFlagTimer.Start();
            EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.StartMarkInMarkOutMove, null, 0, -1));
            EditingViewSolution.Manager.CurrentTimeline.IgnoreCursorNotify = true;
        }

        /// <summary>
        /// Polls the pointer while a flag is dragged, in the same way as timeCursorTimer_Tick.
        /// </summary>
        private void markInFlagTimer_Tick(object sender, EventArgs e)
        {
            if (this.magneticObjList != null)
            {
                foreach (IMagneticObject<long> magnetObj in this.magneticObjList)
                {
                    magnetObj.HideMagnetIndicator(TimelineMagnetAction.Normal);
                }
            }

            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                Mouse.Capture(null);
                if (null != markInFlagTimer)
                {
                    markInFlagTimer.Stop();
                }
                return;
            }

            Grid tickGrid = timeline.FindName("TimeTickGrid") as Grid;
            UIElement markInFlag = timeline.FindName("MarkInFlag") as UIElement;
            UIElement markOutFlag = timeline.FindName("MarkOutFlag") as UIElement;
            if (null == tickGrid || null == markInFlag || null == markOutFlag)
            {
                return;
            }

            // The flag chosen by _isMoveMarkIn must still hold capture. Otherwise this tick is
            // skipped.
            if ((_isMoveMarkIn && !markInFlag.IsMouseCaptured) || (!_isMoveMarkIn && !markOutFlag.IsMouseCaptured))
            {
                return;
            }

            double requiredPositionX = System.Windows.Input.Mouse.GetPosition(tickGrid).X - _markInMoveDelta;
            MoveMarkIn(requiredPositionX);
            SelectTimerInterval(markInFlagTimer);
        }

        /// <summary>
        /// Moves whichever flag _isMoveMarkIn selects. The pixel position is clamped to the content
        /// width, passed through GetRoundUIWidthFromUIWidth, scrolled into view and converted to a
        /// time. The model is written only when that time changed, but MarkInMarkOutMove is
        /// published with it on every call.
        /// </summary>
        internal void MoveMarkIn(double requiredPositionX)
        {
            double contentWidth = GetTimelineContentWidth();
            if (requiredPositionX < 0)
            {
                requiredPositionX = 0;
            }
            else if (requiredPositionX > contentWidth)
            {
                requiredPositionX = contentWidth;
            }
            double roundPositionX = TimeLineConstant.GetRoundUIWidthFromUIWidth((double)timelineVM.Zoom, requiredPositionX);
            ScrollTimelineHorizontal(roundPositionX);
            long currentTime = TimeLineConstant.ConvertUIWidthToTime((double)timelineVM.Zoom, roundPositionX);
            if (_isMoveMarkIn)
            {
                if (timelineVM.MarkIn != currentTime)
                {
                    timelineVM.MarkIn = currentTime;
                }
            }
            else
            {
                if (timelineVM.MarkOut != currentTime)
                {
                    timelineVM.MarkOut = currentTime;
                }
            }
            EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.MarkInMarkOutMove, null, currentTime, -1));
        }
        #endregion

        #region Methods

        /// <summary>
        /// _operateMode is copied first so that the line is drawn for the current Insert, Overlay
        /// or Swap mode.
        /// </summary>
        internal void UpdateDraggingLine(double offset, List<double> arrowPoints)
        {
            this._insertLine.TrackOperateMode = _operateMode;
            this._insertLine.Update(offset, arrowPoints);
        }

        /// <summary>
        /// Sets the zoom floor so that zooming out stops where the whole scrollable time just fills
        /// the usable width. Like the other MinZoom values, it is stored as a base-2 log.
        /// </summary>
        internal void UpdateZoomBar()
        {
            double pixelWidthPerSecond = TimeLineConstant.ConvertTimeToUIWidth(1.0, TimeLineConstant.GetScrollViewerTime(timelineVM.DurationWithInvisilbleItems, FrameRate));
            double minZoomRatio = (this.trackContentViewer.ActualWidth - this.trackContentViewerVerticalScrollBarWidth) / pixelWidthPerSecond;

            timelineVM.MinZoom = Math.Log(minZoomRatio, 2.0);
        }

        /// <summary>
        /// Zooms so the whole timeline fits the view, then scrolls to the start. The zoom is usable
        /// width divided by the scaled duration and by ONE_FRAME_WIDTH, capped at 1, so the stored
        /// log value is never above 0. Nothing happens for a zero-length timeline.
        /// </summary>
        internal void ZoomToView()
        {
            if (timelineVM.DurationWithInvisilbleItems > 0)
            {
                // The long cast truncates. If the duration is below MAX_ZOOM_RATE the result is 0,
                // so with a positive usable width the division below becomes infinite and the cap
                // leaves zoom at 1.
                long scaleDuration = (long)(timelineVM.DurationWithInvisilbleItems / TimeLineConstant.MAX_ZOOM_RATE);
                double zoom = Math.Min(1, (this.trackContentViewer.ActualWidth - this.trackContentViewerVerticalScrollBarWidth) / scaleDuration / TimeLineConstant.ONE_FRAME_WIDTH);
                this.timelineVM.ZoomBarValue = Math.Log(zoom, 2);
                this.ScrollTimelineHorizontal(0);
            }
        }
        /// <summary>
        /// Hidden keeps the adorner's layout space, unlike Collapsed.
        /// </summary>
        internal void SetInsertLineVisibility(bool bVisible)
        {
            if (bVisible == false)
            {
                _insertLine.Visibility = Visibility.Hidden;
            }
            else
            {
                _insertLine.Visibility = Visibility.Visible;
            }            
        }

        /// <summary>
        /// Chooses a drag timer's interval by whether the pointer is outside the horizontal span of
        /// the time bar viewport. Without the container, the interval is left as it is.
        /// </summary>
        internal void SelectTimerInterval(System.Windows.Threading.DispatcherTimer timer)
        {
            ScrollViewer timeBarContainer = timeline.FindName("TimeBarContainer") as ScrollViewer;
            if (timeBarContainer == null)
            {
                return;
            }
            double posX = Mouse.GetPosition(timeBarContainer).X;
            if (posX > timeBarContainer.ViewportWidth || posX < 0)
            {
                timer.Interval = TimeSpan.FromMilliseconds(SHORT_DRAG_TIME);
            }
            else
            {
                timer.Interval = TimeSpan.FromMilliseconds(LONG_DRAG_TIME);
            }
        }

        /// <summary>
        /// Moves the time cursor to a pixel position. The position is clamped to the range from 0
        /// to the content width, passed through GetRoundUIWidthFromUIWidth, scrolled into view and
        /// converted to a time. SetCurrentTime is called only when that time changes, so a still
        /// pointer does not repeat it.
        /// </summary>
        internal void MoveTimeCursor(double requiredPositionX)
        {
            double contentWidth = GetTimelineContentWidth();
            if (requiredPositionX < 0)
            {
                requiredPositionX = 0;
            }
            else if (requiredPositionX > contentWidth)
            {
                requiredPositionX = contentWidth;
            }
            double roundPositionX = TimeLineConstant.GetRoundUIWidthFromUIWidth((double)timelineVM.Zoom, requiredPositionX);
            ScrollTimelineHorizontal(roundPositionX);
            long currentTime = TimeLineConstant.ConvertUIWidthToTime((double)timelineVM.Zoom, roundPositionX);
            if (timelineVM.CurrentTime != currentTime)
            {
                timelineVM.SetCurrentTime(currentTime);
            }
        }

        /// <summary>
        /// Centres the view on the current time.
        /// </summary>
        internal void ScrollKeepHorizontalMiddle()
        {
            ScrollKeepView(this.timelineVM.CurrentTime);
        }

        /// <summary>
        /// Scrolls so that viewTime sits in the middle of the viewport, using
        /// ScrollTimelineHorizontal's edge rules. Example: offset 100, width 400, time at 500 px
        /// gives a middle of 300 and a delta of 200. 700 is passed, which lies past the right edge,
        /// so the new offset is 700 - 400 = 300 and 500 is centred. A delta of exactly 0 passes the
        /// right edge itself, which counts as visible, so nothing scrolls.
        /// </summary>
        internal void ScrollKeepView(long viewTime)
        {
            if (null == timeline)
            {
                return;
            }
            // The content scroll viewer must be present, since its properties are read directly.
            ScrollViewer timelineContainer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            double cursorPos = TimeLineConstant.ConvertTimeToUIWidth((double)timelineVM.Zoom, viewTime);
            double currOffset = timelineContainer.ContentHorizontalOffset;
            double viewportWidth = timelineContainer.ViewportWidth;
            double viewportMiddle = currOffset + viewportWidth / 2;
            double delta = cursorPos - viewportMiddle;
            if (delta >= 0)
            {
                // The int cast drops fractional pixels before scrolling.
                ScrollTimelineHorizontal((int)(currOffset + viewportWidth + delta));
            }
            else
            {
                ScrollTimelineHorizontal((int)(currOffset + delta));
            }
        }

        /// <summary>
        /// Scrolls the track content so that viewTime is at the left edge. The time bar follows
        /// through TrackContentViewerScrollChanged.
        /// </summary>
        internal void ScrollKeepHorizontalOffsetView(long viewTime)
        {
            if (null == timeline)
            {
                return;
            }
            ScrollViewer timelineContainer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            double cursorPos = TimeLineConstant.ConvertTimeToUIWidth((double)timelineVM.Zoom, viewTime);
            timelineContainer.ScrollToHorizontalOffset(cursorPos);
        }

        /// <summary>
        /// Scrolls only as far as needed to bring positionX into view, and moves the time bar along
        /// with the tracks. Inside the viewport, edges included, nothing moves. Left of it,
        /// positionX becomes the left edge; right of it, positionX becomes the right edge. Example:
        /// offset 1000, width 500 and position 1700 give an offset of 1200.
        /// </summary>
        internal void ScrollTimelineHorizontal(double positionX)
        {
            ScrollViewer timelineContentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            ScrollViewer timeBarScrollViewer = timeline.FindName("TimeBarContainer") as ScrollViewer;

            if (timelineContentTrackScrollViewer == null || timeBarScrollViewer == null)
            {
                return;
            }
            if (positionX >= timelineContentTrackScrollViewer.HorizontalOffset && positionX <= timelineContentTrackScrollViewer.HorizontalOffset + timelineContentTrackScrollViewer.ViewportWidth)
            {
                return;
            }
            else if (positionX < timelineContentTrackScrollViewer.HorizontalOffset)
            {
                timelineContentTrackScrollViewer.ScrollToHorizontalOffset(positionX);
                timeBarScrollViewer.ScrollToHorizontalOffset(positionX);
            }
            else
            {
                double newOffset = positionX - timelineContentTrackScrollViewer.ViewportWidth;
                timelineContentTrackScrollViewer.ScrollToHorizontalOffset(newOffset);
                timeBarScrollViewer.ScrollToHorizontalOffset(newOffset);
            }
        }
        /// <summary>
        /// Vertical counterpart of ScrollTimelineHorizontal, applied to the track content only. The
        /// headers follow through the scroll-changed handler.
        /// </summary>
        internal void ScrollTimelineVertical(double positionY)
        {
            ScrollViewer timelineContentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (timelineContentTrackScrollViewer == null)
            {
                return;
            }
            if (positionY >= timelineContentTrackScrollViewer.VerticalOffset && positionY <= timelineContentTrackScrollViewer.VerticalOffset + timelineContentTrackScrollViewer.ViewportHeight)
            {
                return;
            }
            else if (positionY < timelineContentTrackScrollViewer.VerticalOffset)
            {
                timelineContentTrackScrollViewer.ScrollToVerticalOffset(positionY);
            }
            else
            {
                double newOffset = positionY - timelineContentTrackScrollViewer.ViewportHeight;
                timelineContentTrackScrollViewer.ScrollToVerticalOffset(newOffset);
            }
        }
        /// <summary>
        /// Scrolls the track content one line down; ScrollTimelineVerticalUp below scrolls one line
        /// up. Both do nothing if the viewer is not found.
        /// </summary>
        internal void ScrollTimelineVerticalDown()
        {
            ScrollViewer timelineContentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (timelineContentTrackScrollViewer == null)
            {
                return;
            }
            timelineContentTrackScrollViewer.LineDown();
        }
        internal void ScrollTimelineVerticalUp()
        {
            ScrollViewer timelineContentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (timelineContentTrackScrollViewer == null)
            {
                return;
            }
            timelineContentTrackScrollViewer.LineUp();
        }
        /// <summary>
        /// Recentres the view on the current time only when the cursor is outside the viewport, so
        /// a visible cursor never causes a jump.
        /// </summary>
        internal void ScrollKeepTimeCursorVisible()
        {
            if (null == timeline)
            {
                return;
            }
            ScrollViewer timelineContainer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            double cursorPos = TimeLineConstant.ConvertTimeToUIWidth((double)timelineVM.Zoom, timelineVM.CurrentTime);
            double viewStart = timelineContainer.ContentHorizontalOffset;
            double viewEnd = viewStart + timelineContainer.ViewportWidth;
            if (cursorPos < viewStart || cursorPos > viewEnd)
            {
                ScrollKeepHorizontalMiddle();
            }
        }

        /// <summary>
        /// Follows the cursor during playback with a margin of 10% of the width on each side. Once
        /// the cursor leaves the inner band, forward play puts it one margin from the left edge,
        /// and backward play puts it one margin from the right edge. Example: width 1000 and offset
        /// 0 give a band from 100 to 900, and a cursor at 950 moving forward scrolls to 850.
        /// </summary>
        internal void ScrollTimelineWhenPlaying()
        {
            if (null == timeline)
            {
                return;
            }
            ScrollViewer timelineContainer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            double cursorPos = TimeLineConstant.ConvertTimeToUIWidth((double)timelineVM.Zoom, timelineVM.CurrentTime);
            double viewportWidth = timelineContainer.ViewportWidth;
            double deltaViewportWidth = viewportWidth * 0.1;
            double viewStart = timelineContainer.ContentHorizontalOffset + deltaViewportWidth;
            double viewEnd = timelineContainer.ContentHorizontalOffset + timelineContainer.ViewportWidth - deltaViewportWidth;
            if (cursorPos < viewStart || cursorPos > viewEnd)
            {
                // Direction comes from comparing the previous current time with the current one.
                // Equal times count as forward.
                if (timelineVM.preCurrentTime <= timelineVM.CurrentTime)
                {
                    timelineContainer.ScrollToHorizontalOffset((int)(cursorPos - deltaViewportWidth));
                }
                else
                {
                    timelineContainer.ScrollToHorizontalOffset((int)(cursorPos + deltaViewportWidth - timelineContainer.ViewportWidth));
                }
            }
        }

        /// <summary>
        /// Width of the whole track content, which is the upper bound for cursor and flag
        /// positions. The element must exist, because the cast result is used directly.
        /// </summary>
        internal double GetTimelineContentWidth()
        {
            return ((FrameworkElement)timeline.FindName("Timeline_ContentTracks")).ActualWidth;
        }

        /// <summary>
        /// Left edge of the visible track range in pixels, or 0 when the viewer is not found.
        /// GetTimelineViewportWidth below returns 0 in the same case.
        /// </summary>
        internal double GetTimelineViewportStart()
        {
            ScrollViewer timelineContentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if(null !=timelineContentTrackScrollViewer)
            return timelineContentTrackScrollViewer.ContentHorizontalOffset;
            return 0;
        }

        internal double GetTimelineViewportWidth()
        {
            ScrollViewer timelineContentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if(null !=timelineContentTrackScrollViewer)
            return timelineContentTrackScrollViewer.ViewportWidth;
            return 0;
        }

        /// <summary>
        /// Shows the prohibition cursor over the whole window and lets it revert to the arrow 0.5 s
        /// later. The timeline must be shown in an HwndSource, since the presentation source is
        /// cast to one directly.
        /// </summary>
        internal void ForceForbiddenCursor()
        {
            if (null != this.timeline)
            {
                FrameworkElement child = ((HwndSource)(PresentationSource.FromVisual(this.timeline))).RootVisual as FrameworkElement;
                if (child != null)
                {
                    child.ForceCursor = true;
                    child.Cursor = CursorHelper.Prohibition;
                }

                // Stopping first makes the half second count from this call, so repeated calls
                // keep the forbidden cursor up until they stop coming.
                if(_cursorTimer.IsEnabled)
                {
                    _cursorTimer.Stop();
                }
                _cursorTimer.Start();
            }
        }
        #endregion
        #region Rectangle Select
        /// <summary>
        /// A rectangle selection replaces the current selection, then selects whatever the
        /// zero-size starting rectangle touches.
        /// </summary>
        private void BeginRectSelect()
        {
            timelineVM.ClearAllSelectors();
            UpdateRectSelect();
        }
        /// <summary>
        /// Removes the adorner and stops listening for capture changes. A null element leaves
        /// _isSelecting unchanged.
        /// </summary>
        private void FinishRectSelect(UIElement timelineTracks)
        {
            if (timelineTracks != null)
            {
                AdornerLayer.GetAdornerLayer(timelineTracks).Remove(_rectSelectAdorner);
                _isSelecting = false;
                timelineTracks.IsMouseCapturedChanged -= new DependencyPropertyChangedEventHandler(timelineTracks_IsMouseCapturedChanged);
            }
        }
        /// <summary>
        /// Recomputes the selection from the rectangle. A track counts when its bounds in the track
        /// container's coordinates overlap the rectangle, and the relative track of a video or
        /// audio track is tested as well. Every item on those tracks whose pixel span overlaps the
        /// rectangle horizontally is then chosen. Locked items are dropped, linked partners are
        /// added, and the result replaces the selection.
        /// </summary>
        private void UpdateRectSelect()
        {
            // A Rect built from two points spans both of them whatever the drag direction, so
            // dragging up or to the left works too.
            Rect selectRect = new Rect(_rectSelectAdorner.StartPoint, _rectSelectAdorner.EndPoint);

            // The track container is expected to be a TreeView here, because its Items are read
            // without a check.
            TreeView trackContainer = timeline.FindName("Timeline_ContentTracks") as TreeView;

            List<TrackViewModel> bottomOverlaySelectedTracks = new List<TrackViewModel>();
            foreach (TrackViewModel trackItem in trackContainer.Items)
            {
                FrameworkElement uiTrackItem = trackItem.View;
                if (uiTrackItem != null)
                {
                    // TranslatePoint gives the track's top-left corner in the container's
                    // coordinates, the same space as the selection rectangle.
                    Rect rc = new Rect(uiTrackItem.TranslatePoint(new Point(0, 0), trackContainer), new Size(uiTrackItem.ActualWidth, uiTrackItem.ActualHeight));
                    if (IsRectOverlay(selectRect, rc))
                    {
                        bottomOverlaySelectedTracks.Add(trackItem);
                    }
                }
                TrackViewModel linkTrackItem = null;
                if (trackItem is VideoTrackViewModel)
                {
                    linkTrackItem = (trackItem as VideoTrackViewModel).RelativeTrack;
                }
                else if (trackItem is AudioTrackViewModel)
                {
                    linkTrackItem = (trackItem as AudioTrackViewModel).RelativeTrack;
                }
                if (null != linkTrackItem && null != linkTrackItem.View)
                {
                    uiTrackItem = linkTrackItem.View;
                    Rect rc = new Rect(uiTrackItem.TranslatePoint(new Point(0, 0), trackContainer), new Size(uiTrackItem.ActualWidth, uiTrackItem.ActualHeight));
                    if (IsRectOverlay(selectRect, rc))
                    {
                        bottomOverlaySelectedTracks.Add(linkTrackItem);
                    }
                }
            }

            // Items are tested only on the horizontal axis, since their track already passed the
            // vertical test. Example: an item drawn from 120 to 180 px and a rectangle from 150 to
            // 400 px overlap, because 120 ≤ 400 and 180 ≥ 150.
            List<VisualItemViewModel> selectedItems = bottomOverlaySelectedTracks.
                SelectMany(trackVM => trackVM.Children, (trackVM, item) => new { trackVM = trackVM, itemVM = item as VisualItemViewModel }).
                Where(a =>
                    TimeLineConstant.ConvertTimeToUIWidth(timelineVM.Zoom, a.itemVM.StartTime) <= selectRect.Right &&
                    TimeLineConstant.ConvertTimeToUIWidth(timelineVM.Zoom, a.itemVM.StartTime + a.itemVM.Duration) >= selectRect.Left).
                Select(a => a.itemVM).
                ToList();

            // Walking backwards lets Remove take out the current entry without shifting entries
            // still to be visited. Linked items appended at the end are not visited again.
            for (int i = (selectedItems.Count - 1); i >= 0; i--)
            {
                VisualItemViewModel vi = selectedItems[i];
                if (vi.IsLocked)
                {
                    selectedItems.Remove(vi);
                }
                else
                {
                    if (vi is SourceItemViewModel)
                    {
                        VisualItemViewModel linkItem = (vi as SourceItemViewModel).LinkedItem;
                        // A linked partner is added only if it is not already present and not
                        // locked, so the pair ends up selected together.
                        if (linkItem != null && !selectedItems.Contains(linkItem) && !linkItem.IsLocked)
                        {
                            selectedItems.Add(linkItem);
                        }
                    }
                }
            }
            this.timelineVM.SetSelectors(selectedItems);
        }

        /// <summary>
        /// Inclusive overlap test: rectangles that only touch at an edge count as overlapping.
        /// Example: a right edge at 100 and a left edge at 100 overlap.
        /// </summary>
        private static  bool IsRectOverlay(Rect rect1, Rect rect2)
        {
            return ((rect1.Right >= rect2.Left) && (rect1.Left <= rect2.Right) &&
                    (rect1.Bottom >= rect2.Top) && (rect1.Top <= rect2.Bottom));
        }
        #endregion
        #region Cursor Timer
        /// <summary>
        /// Ends the forced cursor. It stops the one-shot timer and returns the window root to the
        /// arrow cursor without forcing it.
        /// </summary>
        private void _cursorTimer_Tick(object sender, EventArgs e)
        {
            _cursorTimer.Stop();
            if (this.timeline != null)
            {
                FrameworkElement child = ((HwndSource)(PresentationSource.FromVisual(this.timeline))).RootVisual as FrameworkElement;
                if (child != null)
                {
                    child.ForceCursor = false;
                    child.Cursor = Cursors.Arrow;
                }
            }
        }
        #endregion

        #region Tools
        /// <summary>
        /// Switches the edit tool. An unfinished rectangle selection is ended first, because its
        /// release and capture handlers only act while the select tool is active. The tool is then
        /// stored in the view model, and a tool-changed event is published with the old and new
        /// values, which must be EditToolType for the casts to succeed.
        /// </summary>
        private void OnSelectedToolChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ToolGroupBox toolGroupBox = sender as ToolGroupBox;
            if (toolGroupBox != null)
            {
                if (_isSelecting)
                {
                    UIElement timelineTracks = timeline.FindName("Timeline_ContentTracks") as UIElement;
                    if (timelineTracks != null)
                    {
                        FinishRectSelect(timelineTracks);
                        if (timelineTracks.IsMouseCaptured)
                        {
                            timelineTracks.ReleaseMouseCapture();
                        }
                    }
                }

                timelineVM.SelectedTool = toolGroupBox.SelectedTool;
                EditingSolution.GetEvent<MovieEditToolChangedEvent>().Publish(new MovieEditToolChangedEventArgs((EditToolType)e.OldValue, (EditToolType)e.NewValue));
            }
        }
        #endregion

        #region LastClicked Item
        /// <summary>
        /// Remembers the last clicked track through a weak reference, so this helper does not keep
        /// a removed track alive. A null argument is ignored, so the previous track stays.
        /// </summary>
        internal void UpdateLastClickedItem(TrackViewModel item)
        {
            if (null == item)
            {
                return;
            }
            _lastClickedItem.Target = item;
        }

        /// <summary>
        /// True only if the remembered track is still alive and belongs to this helper's timeline.
        /// </summary>
        internal bool HasLastClickedItem()
        {
            if (null == _lastClickedItem || null == _lastClickedItem.Target || !_lastClickedItem.IsAlive)
            {
                return false;
            }
            bool selfTimeline = ((_lastClickedItem.Target as TrackViewModel).FindParent<TimelineViewModel>() == timelineVM);
            return selfTimeline;
        }

        /// <summary>
        /// Returns the relative track of a video or audio track, or null for any other kind of
        /// track.
        /// </summary>
        private static TrackViewModel GetLinkedTrack(TrackViewModel trackVM)
        {
            TrackViewModel linkedTrack = null;
            if (trackVM is VideoTrackViewModel)
            {
                linkedTrack = (trackVM as VideoTrackViewModel).RelativeTrack;
            }
            else if (trackVM is AudioTrackViewModel)
            {
                linkedTrack = (trackVM as AudioTrackViewModel).RelativeTrack;
            }
            return linkedTrack;
        }

        /// <summary>
        /// Selects every track from the last clicked one to stopTrack, inclusive and in either
        /// order. A track that is not directly among the timeline's children is located through its
        /// relative track. Example: start index 4 and stop index 1 are swapped, so indices 1 to 4
        /// are selected. Nothing happens if either track cannot be placed.
        /// </summary>
        internal void ShiftSelect(TrackViewModel stopTrack, bool clearOthers)
        {
            if (null == _lastClickedItem || null == stopTrack || _lastClickedItem.Target == null || !_lastClickedItem.IsAlive)
            {
                return;
            }
            if (clearOthers)
            {
                timelineVM.ClearAllSelectors();
            }
            TrackViewModel startTrack = _lastClickedItem.Target as TrackViewModel;
            int startIndex = timelineVM.Children.IndexOf(startTrack);
            if (startIndex < 0)
            {
                startIndex = timelineVM.Children.IndexOf(GetLinkedTrack(startTrack));
            }
            int stopIndex = timelineVM.Children.IndexOf(stopTrack);
            if (stopIndex < 0)
            {
                stopIndex = timelineVM.Children.IndexOf(GetLinkedTrack(stopTrack));
            }
            if (startIndex < 0 || stopIndex < 0)
            {
                return;
            }
            // The start track itself is marked, even when it was found through its relative track
            // and so is not among the children walked below.
            startTrack.IsSelected = true;
            if (startIndex > stopIndex)
            {
                int t = startIndex;
                startIndex = stopIndex;
                stopIndex = t;
            }
            foreach (TreeViewItemViewModel child in timelineVM.Children)
            {
                TrackViewModel tvm = child as TrackViewModel;
                if (null == tvm)
                {
                    continue;
                }
                int index = timelineVM.Children.IndexOf(tvm);
                if (index >= startIndex && index <= stopIndex)
                {
                    if (!tvm.IsSelected)
                    {
                        tvm.IsSelected = true;
                    }
                }
            }
        }

        internal void DrawWaveform()
        {
        }

        private void waveformProducer_WaveformProduceStateChanged(object sender, WaveformProducerEventArgs e)
        {
        }

        /// <summary>
        /// Gives keyboard focus to the timeline view, if there is one.
        /// </summary>
        internal void FocusTimeline()
        {
            if (timeline != null)
            {
                Keyboard.Focus(timeline);
            }
        }
        #endregion

        /// <summary>
        /// Clears drag feedback and per-drag state, the same as an aborted drop.
        /// </summary>
        internal void ClearDragAdorners()
        {
            ClearDragResources();
        }

        /// <summary>
        /// Hides drag feedback on every track, clearing magnet adorners first when magnet snapping
        /// is on.
        /// </summary>
        private void ClearSectedAdorners()
        {
            List<TrackViewModel> tracks = timelineVM.GetAllTracks();
            if (timelineVM.IsMagnetSelected)
            {
                timelineVM.MagnetHelper.ClearMagnetAdorners();
            }
            foreach (TrackViewModel trackVm in tracks)
            {
                trackVm.IsDraggingAdornerVisiable = false;
            }
        }

        #region Drag & Drop
        /// <summary>
        /// Turns false once a QueryCanDrop check refuses the drop. OnDrop then aborts, and the
        /// leave handlers keep showing Link.
        /// </summary>
        private bool _isAllowDrop = true;

        /// <summary>
        /// Bit mask of asset types. The drag handlers combine the first dragged item's type with
        /// it.
        /// </summary>
        private static SelleVan.Assets.Interface.AssetType TipSupportMediaTypes = SelleVan.Assets.Interface.AssetType.Audio
            | SelleVan.Assets.Interface.AssetType.Image | SelleVan.Assets.Interface.AssetType.GrayImage | SelleVan.Assets.Interface.AssetType.Video;
        private DragDropEffects _effects = DragDropEffects.All;

        private WeakReference _lastClickedItem = new WeakReference(null);

        /// <summary>
        /// Finds the track under the pointer and works out the drag mode and offset, storing them
        /// in _targetTrack, _operateMode and _adjustOffset. It returns false when no track is under
        /// the pointer. It also returns false when the pointer is on the same track at the same
        /// offset but the modifier keys changed the mode. Callers then answer with Link and skip
        /// their update.
        /// </summary>
        private bool IsReasonableEvent(DragEventArgs e)
        {
            Point eventPos = e.GetPosition(this.trackContentViewer);
            bool result = true;

            TrackViewModel mouseOverTrackVM = null;
            // The first track whose GetMouseOverTrack returns a track for this y is used.
            foreach (TrackViewModel track in this.timelineVM.Children)
            {
                mouseOverTrackVM = track.GetMouseOverTrack(eventPos.Y);
                if (null != mouseOverTrackVM)
                {
                    break;
                }
            }

            if (null == mouseOverTrackVM)
            {
                return false;
            }

            bool isValidEffect = true;
            // Shift is tested before Alt, so holding both gives Overlay; holding neither gives
            // Insert. isValidEffect records whether the mode is the same as at the last event.
            if ((int)(e.KeyStates & DragDropKeyStates.ShiftKey) > 0)
            {
                isValidEffect = this._operateMode == TrackOperateMode.Overlay;
                this._operateMode = TrackOperateMode.Overlay;
            }
            else if ((int)(e.KeyStates & DragDropKeyStates.AltKey) > 0)
            {
                isValidEffect = this._operateMode == TrackOperateMode.Swap;
                this._operateMode = TrackOperateMode.Swap;
            }
            else
            {
                isValidEffect = this._operateMode == TrackOperateMode.Insert;
                this._operateMode = TrackOperateMode.Insert;
            }

            double offset = mouseOverTrackVM.GetDraggingTime(e);
            offset = TimeLineConstant.GetRoundUIWidthFromUIWidth((double)this.timelineVM.Zoom, offset);
            // Moving onto another track clears the magnet adorners and the dragging adorners on
            // all tracks, so only the new target's feedback is drawn afterwards.
            if (this._targetTrack == mouseOverTrackVM)
            {
                if (_adjustOffset == offset)
                {
                    result = isValidEffect;
                }
            }
            else
            {
                List<TrackViewModel> tracks = timelineVM.GetAllTracks();
                timelineVM.MagnetHelper.ClearMagnetAdorners();
                foreach (TrackViewModel trackVm in tracks)
                {
                    trackVm.IsDraggingAdornerVisiable = false;
                }
            }

            this._adjustOffset = offset;
            this._targetTrack = mouseOverTrackVM;

            return result;
        }

        /// <summary>
        /// Decides whether the current drag may go on. _dragStatus stays Move or AddNew when the
        /// drag is allowed and becomes None otherwise. A null target, or a status that is already
        /// None, leaves it None.
        /// </summary>
        private void UpdateAllowDragStatus(DragEventArgs e)
        {
            if (null == this._targetTrack)
            {
                this._dragStatus = DragStatus.None;
                return;
            }
            bool status = false;
            if (this._dragStatus == DragStatus.Move)
            {
                if (this._moveItem == null)
                {
                    // The MoveItem is read from the drag data once and reused on later events.
                    this._moveItem = e.Data.GetData(typeof(MoveItem)) as MoveItem;
                }
                if (_moveItem != null)
                {
                    this._trackOffset = this._targetTrack.GetTrackIndex() - _moveItem.StartTrackIndex;
                    // Moving by a positive track offset has limits. A selection holding video
                    // deflicker items may move at most the main video track's index in the data
                    // model minus the selection's bottom track index. Example: main video index 3
                    // and bottom index 1 allow offsets up to 2. Any other selection must stay
                    // below the children count and needs at least one item whose affected track
                    // accepts its asset type.
                    if (this._trackOffset > 0)
                    {
                        if (this._moveItem.SelectItems.Any(item => item.GroupType == ItemGroupType.VideoDeflicker))
                        {
                            int videoTrackIndex = this.timelineVM.DataModel.ReadOnlyTracks.IndexOf(this.timelineVM.DataModel.MainVideoTrack);
                            if (this._trackOffset <= (videoTrackIndex - _moveItem.BottomTrackIndex))
                            {
                                status = true;
                            }
                        }
                        else if (this._moveItem.BottomTrackIndex + this._trackOffset < this._targetTrack.Timeline.Children.Count)
                        {
                            status = false;
                            foreach (VisualItemViewModel visual in this._moveItem.SelectItems)
                            {
                                TrackViewModel affectedTrack = visual.GetAffectedTrack(_trackOffset);
                                if (affectedTrack != null && affectedTrack.IsSupportDragItem(visual.AssetType, this._dragStatus))
                                {
                                    status = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (this._moveItem.BottomTrackIndex + this._trackOffset >= 0)
                    {
                        // With a zero or negative offset, the move is allowed while the bottom
                        // track stays at index 0 or above. Example: bottom index 2 and offset -3
                        // give -1, which is refused.
                        status = true;
                    }
                }
                this._dragStatus = status ? DragStatus.Move : DragStatus.None;
            }
            else if (this._dragStatus == DragStatus.AddNew)
            {
                // Reset on each check, then set again below if some added item carries inner
                // audio.
                this._hasAddtionalAudioStream = false;
                if (this._addItems != null && this._addItems.Count > 0)
                {
                    // Only the first added item's type is checked against the target track.
                    if (this._targetTrack.IsSupportDragItem(this._addItems[0].Type, this._dragStatus))
                    {
                        status = true;
                        // Audio dropped on a video track is redirected to that track's audio
                        // track, which stays the target for the rest of the drag.
                        if (this._targetTrack.Type == SelleVan.Editing.TrackType.Video && this._addItems[0].Type == AssetType.Audio)
                        {
                            this._targetTrack = (this._targetTrack as VideoTrackViewModel).AudioTrack;
                        }

                        foreach (DraggingItem item in this._addItems)
                        {
                            if (item.HasInnerAudio)
                            {
                                this._hasAddtionalAudioStream = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // A type the track refuses is still allowed in one case. The target is an
                        // audio track, or a video track whose audio track is visible; the first
                        // item is an image; and some item has inner audio. That audio stream is
                        // then flagged.
                        if (this._targetTrack.Type == SelleVan.Editing.TrackType.Audio || (this._targetTrack.Type == SelleVan.Editing.TrackType.Video && (this._targetTrack as VideoTrackViewModel).AudioTrack.IsVisible))
                        {
                            if (this._addItems[0].Type == AssetType.Image)
                            {
                                foreach (DraggingItem item in this._addItems)
                                {
                                    if (item.HasInnerAudio)
                                    {
                                        status = true;
                                        this._hasAddtionalAudioStream = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                this._dragStatus = status ? DragStatus.AddNew : DragStatus.None;
            }
        }

        /// <summary>
        /// Moves the hover marker with the pointer during a drag. Past the left or right edge of
        /// the viewer, the marker is pinned to that edge and shown only if the view is already
        /// scrolled fully to that side. Example: a pointer at x -20 with offset 0 shows the marker
        /// at the left edge; with offset 300 the marker is hidden.
        /// </summary>
        private void DraggingOverMoveCursorMarker()
        {
            FrameworkElement cursorMarker = timeline.FindName("CursorMarker") as FrameworkElement;
            ScrollViewer contentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (cursorMarker == null || contentTrackScrollViewer == null)
            {
                return;
            }
            double viewerMousePosX = MouseUtilities.GetMousePosition(contentTrackScrollViewer).X;
            double horizontalOffSet = contentTrackScrollViewer.HorizontalOffset;
            if (viewerMousePosX < 0)
            {
                cursorMarker.Margin = new Thickness(0, 0, 0, 0);
                if (horizontalOffSet <= 0)
                {
                    cursorMarker.Visibility = Visibility.Visible;
                }
                else
                {
                    cursorMarker.Visibility = Visibility.Hidden;
                }
            }
            else if (viewerMousePosX > contentTrackScrollViewer.ActualWidth)
            {
                cursorMarker.Margin = new Thickness(contentTrackScrollViewer.ActualWidth - cursorMarker.ActualWidth, 0, 0, 0);
                if (horizontalOffSet >= contentTrackScrollViewer.ScrollableWidth)
                {
                    cursorMarker.Visibility = Visibility.Visible;
                }
                else
                {
                    cursorMarker.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                cursorMarker.Margin = new Thickness(viewerMousePosX, 0, 0, 0);
                cursorMarker.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region TimelineViewHelper
        /// <summary>
        /// Connects the helper to a timeline view. It finds the view's named parts, sets the zoom
        /// floor, creates the insertion line adorner and subscribes every handler. Parts that are
        /// not found are skipped one by one, but the track content viewer is required, since some
        /// of its events are subscribed without a check. DetachUIEvent removes the handlers again.
        /// </summary>
        public void AttachUIEvent(FrameworkElement element)
        {
            if (null == element)
            {
                return;
            }
            UIElement timeCursor = element.FindName("TimeCursor") as UIElement;
            // A hard cast: an element named TimeDisplayer of another type throws here, while a
            // missing one just gives null.
            ValueEditor timeDisplayer = (ValueEditor)element.FindName("TimeDisplayer");
            UIElement timelineTracks = element.FindName("Timeline_ContentTracks") as UIElement;
            ScrollViewer timeBarScrollViewer = element.FindName("TimeBarContainer") as ScrollViewer;
            trackContentViewer = element.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            FrameworkElement cursorMarker = element.FindName("CursorMarker") as FrameworkElement;
            Grid timeTickGrid = element.FindName("TimeTickGrid") as Grid;
            ToolGroupBox toolGroupBox = element.FindName("ToolGroupBox") as ToolGroupBox;

            UIElement markInFlag = element.FindName("MarkInFlag") as UIElement;
            UIElement markOutFlag = element.FindName("MarkOutFlag") as UIElement;

            trackContentViewerVerticalScrollBarWidth = 20;
            // A ZoomBarValue of -1 triggers the first zoom setup. MinZoom is set from the zoom at
            // which the whole scrollable time fits the usable width, and only then does
            // InitZoomRatio run.
            if (timelineVM.ZoomBarValue == -1)
            {
                double zoom = (this.trackContentViewer.ActualWidth - this.trackContentViewerVerticalScrollBarWidth) / (TimeLineConstant.GetScrollViewerTime(timelineVM.DurationWithInvisilbleItems, FrameRate) * TimeLineConstant.ONE_FRAME_WIDTH);
                timelineVM.MinZoom = Math.Log(zoom, 2.0);
                timelineVM.InitZoomRatio();
            }

            trackContentViewer.SizeChanged += trackContentViewer_SizeChanged;

            if (trackContentViewer != null)
            {
                this._insertLine = new DraggingLineAdroner(trackContentViewer);
                this.timelineVM.IsInsertLineVisible = false;

                // The zoom slider's thumb is searched for by name inside the scroll viewer. Its
                // drag events mark the zoom as sliding.
                Thumb zoomSliderThumb = trackContentViewer.FindChildByName("SliderThumb") as Thumb;
                if (null != zoomSliderThumb)
                {
                    zoomSliderThumb.DragStarted += zoomSliderThumb_DragStarted;
                    zoomSliderThumb.DragCompleted += zoomSliderThumb_DragCompleted;
                }
            }

            trackContentViewer.ScrollChanged += TrackContentViewerScrollChanged;

            if (null != timeCursor)
            {
                timeCursor.MouseMove += TimeCursorMouseMove;
                timeCursor.MouseLeftButtonDown += timeCursor_MouseLeftButtonDown;
                timeCursor.MouseLeftButtonUp += timeCursor_MouseLeftButtonUp;
            }

            if (null != markInFlag)
            {
                markInFlag.MouseLeftButtonDown += markInFlag_MouseLeftButtonDown;
                markInFlag.MouseLeftButtonUp += markInFlag_MouseLeftButtonUp;
            }

            if (null != markOutFlag)
            {
                markOutFlag.MouseLeftButtonDown += markOutFlag_MouseLeftButtonDown;
                // Mark-out reuses the mark-in release handler, which serves both flags.
                markOutFlag.MouseLeftButtonUp += markInFlag_MouseLeftButtonUp;
            }

            if (timelineTracks != null)
            {
                // Two PreviewMouseMove handlers are attached: one moves the hover marker, and the
                // other grows a rectangle selection.
                timelineTracks.PreviewMouseMove += timelineTracks_PreviewMouseMove;
                timelineTracks.PreviewMouseLeftButtonDown += timelineTracks_PreviewMouseLeftButtonDown;
                timelineTracks.PreviewMouseMove += timelineTracks_PreviewMouseMove_Selection;
                timelineTracks.PreviewMouseLeftButtonUp += timelineTracks_PreviewMouseLeftButtonUp;
                timelineTracks.PreviewMouseWheel += timelineTracks_PreviewMouseWheel;
            }

            if (timeBarScrollViewer != null)
            {
                timeBarScrollViewer.PreviewMouseMove += timeBarScrollViewer_PreviewMouseMove;
            }

            if (null != cursorMarker && null != timeTickGrid)
            {
                timeTickGrid.PreviewMouseLeftButtonDown += TimeTickGridPreviewMouseLeftButtonDown;
                timeTickGrid.PreviewMouseLeftButtonUp += TimeTickGridPreviewMouseLeftButtonUp;
                timeTickGrid.PreviewMouseMove += TimeTickGridPreviewMouseMove;
            }

            if (null != timeDisplayer)
            {
                timeDisplayer.MouseMove += TimeDisplayerMouseMove;
                timeDisplayer.ValueDragStarted += TimeDisplayerDragStarted;
                timeDisplayer.ValueDragCompleted += TimeDisplayerDragCompleted;
                timeDisplayer.ValueTextInput += TimeDisplayerTextInput;
                timeDisplayer.ValueEditStart += TimeDisplayerValueEditStart;
            }

            if (null != toolGroupBox)
            {
                toolGroupBox.SelectToolChanged += OnSelectedToolChanged;
            }

            // Runs last, so the zoom floor reflects the viewer that was just found.
            UpdateZoomBar();
        }
        /// <summary>
        /// At the start of a zoom slider drag, flags that the zoom is sliding and stores the result
        /// of DetectTimeCursorVisible in isKeepTimeCursorMiddle.
        /// </summary>
        private void zoomSliderThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (this.timelineVM != null)
            {
                this.timelineVM.isSlidingZoom = true;
                this.timelineVM.isKeepTimeCursorMiddle = this.timelineVM.DetectTimeCursorVisible();
            }
        }

        private void zoomSliderThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (this.timelineVM != null)
            {
                this.timelineVM.isSlidingZoom = false;
            }
        }
        /// <summary>
        /// The wheel with Ctrl alone zooms: wheel up zooms in, wheel down zooms out. Any other
        /// wheel turn scrolls horizontally by a quarter of the delta in integer steps. Example: one
        /// notch of 120 moves 30 px to the right, and -120 moves 30 px to the left. Ctrl together
        /// with another modifier scrolls, because the check needs exactly Control.
        /// </summary>
        private void timelineTracks_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ScrollViewer timelineContentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (timelineContentTrackScrollViewer != null)
            {
                if (Keyboard.Modifiers == ModifierKeys.Control)
                {
                    if (e.Delta > 0)
                    {
                        timelineVM.IncreaseZoom();
                    }
                    else
                    {
                        timelineVM.DecreaseZoom();
                    }
                }
                else
                {
                    timelineContentTrackScrollViewer.ScrollToHorizontalOffset(timelineContentTrackScrollViewer.HorizontalOffset + e.Delta / 4);
                }
            }
        }

        /// <summary>
        /// Removes the handlers AttachUIEvent added, using the same part names, and detaches the
        /// insertion line adorner.
        /// </summary>
        public void DetachUIEvent(FrameworkElement element)
        {
            if (null == element)
            {
                return;
            }
            UIElement timeCursor = element.FindName("TimeCursor") as UIElement;
            ValueEditor timeDisplayer = (ValueEditor)element.FindName("TimeDisplayer");
            UIElement timelineTracks = element.FindName("Timeline_ContentTracks") as UIElement;
            ScrollViewer timeBarScrollViewer = element.FindName("TimeBarContainer") as ScrollViewer;
            FrameworkElement cursorMarker = element.FindName("CursorMarker") as FrameworkElement;
            Grid timeTickGrid = element.FindName("TimeTickGrid") as Grid;
            ToolGroupBox toolGroupBox = element.FindName("ToolGroupBox") as ToolGroupBox;

            if (null != timeCursor)
            {
                timeCursor.MouseMove -= TimeCursorMouseMove;
                timeCursor.MouseLeftButtonDown -= timeCursor_MouseLeftButtonDown;
                timeCursor.MouseLeftButtonUp -= timeCursor_MouseLeftButtonUp;
            }

            if (trackContentViewer != null)
            {
                trackContentViewer.ScrollChanged -= TrackContentViewerScrollChanged;
                trackContentViewer.SizeChanged -= trackContentViewer_SizeChanged;
                Thumb zoomSliderThumb = trackContentViewer.FindChildByName("SliderThumb") as Thumb;
                if (null != zoomSliderThumb)
                {
                    zoomSliderThumb.DragStarted -= zoomSliderThumb_DragStarted;
                    zoomSliderThumb.DragCompleted -= zoomSliderThumb_DragCompleted;
                }
            }

            if (null != timelineTracks)
            {
                timelineTracks.PreviewMouseMove -= timelineTracks_PreviewMouseMove;
                timelineTracks.PreviewMouseLeftButtonDown -= timelineTracks_PreviewMouseLeftButtonDown;
                timelineTracks.PreviewMouseMove -= timelineTracks_PreviewMouseMove_Selection;
                timelineTracks.PreviewMouseLeftButtonUp -= timelineTracks_PreviewMouseLeftButtonUp;
                timelineTracks.PreviewMouseWheel -= timelineTracks_PreviewMouseWheel;
            }

            if (timeBarScrollViewer != null)
            {
                timeBarScrollViewer.PreviewMouseMove -= timeBarScrollViewer_PreviewMouseMove;
            }

            if (null != cursorMarker && null != timeTickGrid)
            {
                timeTickGrid.PreviewMouseLeftButtonDown -= TimeTickGridPreviewMouseLeftButtonDown;
                timeTickGrid.PreviewMouseLeftButtonUp -= TimeTickGridPreviewMouseLeftButtonUp;
                timeTickGrid.PreviewMouseMove -= TimeTickGridPreviewMouseMove;
            }

            if (null != timeDisplayer)
            {
                timeDisplayer.MouseMove -= TimeDisplayerMouseMove;
                timeDisplayer.ValueDragStarted -= TimeDisplayerDragStarted;
                timeDisplayer.ValueDragCompleted -= TimeDisplayerDragCompleted;
                timeDisplayer.ValueTextInput -= TimeDisplayerTextInput;
                timeDisplayer.ValueEditStart -= TimeDisplayerValueEditStart;
            }

            if (null != toolGroupBox)
            {
                toolGroupBox.SelectToolChanged -= OnSelectedToolChanged;
            }

            if (this._insertLine != null)
            {
                this._insertLine.Detach();
            }
        }

        /// <summary>
        /// Drags that DragDropHelper.IsFromWindowsExplorer reports are ignored. For any other drag,
        /// a refused drop puts the Link effect on the event and remembers it.
        /// </summary>
        public void OnCancelDragLeave(DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                return;
            }
            if (!_isAllowDrop)
            {
                e.Effects = DragDropEffects.Link;
                this._effects = e.Effects;
            }
        }

        /// <summary>
        /// Starts handling a drag over the timeline. Only MoveItem and DragAssets payloads are
        /// accepted; for those the drop is allowed again, DragDropEnter is published and the
        /// source's own drag adorner is turned off. Then the target track and mode are worked out,
        /// and the same preview that OnDragOver draws is shown at once.
        /// </summary>
        public void OnDragEnter(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                return;
            }

            if (e.Data == null)
            {
                return;
            }

            // Any other payload marks the drag invalid, so OnDragOver answers with Link and does
            // no further work.
            if (!e.Data.GetDataPresent(typeof(DragAssets)) && !e.Data.GetDataPresent(typeof(MoveItem)))
            {
                this._isValidDropObjects = false;
                return;
            }
            else
            {
                this._isValidDropObjects = true;
                _isAllowDrop = true;
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.DragDropEnter, null, -1, -1));
            }

            if (e.Data.GetDataPresent(typeof(DragAssets)))
                UpdateSourceDragAdorner(e, false);

            if (!IsReasonableEvent(e))
            {
                e.Effects = DragDropEffects.Link;
                return;
            }

            // The effect starts fully allowed and is narrowed to Link by any refusal below.
            this._effects = DragDropEffects.All;
            double offset = this._adjustOffset;
            List<TrackViewModel> additionalOverlayTracks = new List<TrackViewModel>();

            if (e.Data.GetDataPresent(typeof(MoveItem)))
            {
                this._dragStatus = DragStatus.Move;

                this.UpdateAllowDragStatus(e);

                if (this._dragStatus == SelleVan.Common.DragStatus.Move)
                {
                    this._trackOffset = this._targetTrack.GetTrackIndex() - this._moveItem.StartTrackIndex;
                    // The offset never goes below the selection's DefaultLeftOffset. Example:
                    // offset 10 and default 40 give 40.
                    offset = offset > this._moveItem.DefaultLeftOffset ? offset : this._moveItem.DefaultLeftOffset;
                    if (timelineVM.IsMagnetSelected)
                    {
                        // With magnet snapping on, the magnet helper may move the offset to a
                        // nearby snap point.
                        offset = timelineVM.MagnetHelper.GetMagnetOffset(offset, this._moveItem.OriginalPoint, this._moveItem.DefaultLeftOffset, this._moveItem.SelectItems, _operateMode);
                    }

                    foreach (TrackViewModel selectedTrackVM in this._moveItem.SelectTracks)
                    {
                        // Each selected track maps to the track _trackOffset positions away. If
                        // there is none and the shifted index is still above 0, the source track
                        // itself receives the preview.
                        TrackViewModel trackVM = selectedTrackVM.GetAffectedTrack(_trackOffset);
                        if (trackVM == null && selectedTrackVM.GetTrackIndex() + _trackOffset > 0)
                        {
                            trackVM = selectedTrackVM;
                        }
                        if (null != trackVM && trackVM.IsVisible)
                        {
                            var items = from viewItemVM in selectedTrackVM.Children
                                        where (viewItemVM as VisualItemViewModel).IsSelected
                                        select viewItemVM as VisualItemViewModel;
                            // Items are previewed shifted by offset minus OriginalPoint. Example:
                            // grab point 300 and offset 360 draw them 60 px to the right.
                            trackVM.UpdateDraggingAdrner(items.ToList(), offset - this._moveItem.OriginalPoint);
                            additionalOverlayTracks.Add(trackVM);
                        }
                    }

                    double realOffset = offset - this._moveItem.OriginalPoint;                    
                    foreach (TrackViewModel selectedTrackVM in this._moveItem.SelectTracks)
                    {
                        TrackViewModel trackVM = selectedTrackVM.GetAffectedTrack(_trackOffset);
                        if (trackVM == null && selectedTrackVM.GetTrackIndex() + _trackOffset > 0)
                        {
                            trackVM = selectedTrackVM;
                        }

                        if (null != trackVM)
                        {
                            // Every destination is asked whether the drop fits. The first refusal
                            // sets the Link effect and stops the checks, leaving _isAllowDrop
                            // false.
                            _isAllowDrop = trackVM.QueryCanDrop(realOffset, _operateMode, this._dragStatus, selectedTrackVM, this._hasAddtionalAudioStream);
                            if (!_isAllowDrop)
                            {
                                e.Effects = DragDropEffects.Link;
                                this._effects = e.Effects;
                                break;
                            }
                        }
                    }

                    this._orginalOffset = offset;

                    // The insertion line starts at the leftmost selected item's pixel position
                    // plus the distance dragged.
                    double insertOffset = TimeLineConstant.ConvertTimeToUIWidth((double)this.timelineVM.Zoom, this._moveItem.LeftItem.StartTime) + this._orginalOffset - this._moveItem.OriginalPoint;
                    // Overlay passes every track that allows actions to the line, Insert passes
                    // none, and Swap keeps the destination tracks collected above.
                    if (this._operateMode == TrackOperateMode.Overlay)
                    {
                        additionalOverlayTracks = this.timelineVM.GetAllTracks().Where<TrackViewModel>(track => track.AllowAction).ToList<TrackViewModel>();
                    }
                    else if (this._operateMode == TrackOperateMode.Insert)
                    {
                        additionalOverlayTracks = null;
                    }
                    this.timelineVM.InsertOffset = insertOffset;
                    this.timelineVM.UpdateDraggingline(insertOffset, additionalOverlayTracks);
                }
            }
            else
            {
                this._dragStatus = DragStatus.AddNew;

                UpdateSourceDragAdorner(e, false);

                this.UpdateAllowDragStatus(e);

                if (this._dragStatus == DragStatus.AddNew)
                {
                    if (this._addItems != null && this._addItems.Count > 0)
                    {
                        AssetType mediaType = this._addItems[0].Type & TipSupportMediaTypes;
                    }

                    if (timelineVM.IsMagnetSelected)
                    {        
                        offset = timelineVM.MagnetHelper.GetMagnetOffset(offset, this._addItems, _operateMode);
                    }
                    // A refused drop only changes the effect to Link; the preview below is still
                    // drawn.
                    if (!this._targetTrack.QueryCanDrop(offset, this._operateMode, this._dragStatus, null, this._hasAddtionalAudioStream))
                    {
                        e.Effects = DragDropEffects.Link;
                        this._effects = e.Effects;
                    }

                    if (this._targetTrack.IsVisible)
                    {
                        this._targetTrack.UpdateDraggingAdrner(this._addItems, offset);
                        additionalOverlayTracks.Add(this._targetTrack);
                    }
                    this._orginalOffset = offset;

                    // When the added items affect the video track's audio track, that audio track
                    // joins the preview tracks.
                    if (this._targetTrack is VideoTrackViewModel && (this._targetTrack as VideoTrackViewModel).IsAffectAudioTrack(this._addItems))
                    {
                        additionalOverlayTracks.Add((this._targetTrack as VideoTrackViewModel).AudioTrack);
                    }
                    if (this._operateMode == TrackOperateMode.Overlay)
                    {
                        additionalOverlayTracks = this.timelineVM.GetAllTracks().Where<TrackViewModel>(track => track.AllowAction).ToList<TrackViewModel>();
                    }
                    else if (this._operateMode == TrackOperateMode.Insert)
                    {
                        additionalOverlayTracks = null;
                    }

                    this.timelineVM.InsertOffset = this._orginalOffset;
                    this.timelineVM.UpdateDraggingline(this._orginalOffset, additionalOverlayTracks);
                }
            }
        }

        /// <summary>
        /// Resets all per-drag state: cached payloads, drop data, target track, audio flag and
        /// offset. The mode goes back to Insert, the insertion line is hidden and the drag adorners
        /// are cleared. It runs at the end of every drag, whether the drag was dropped, aborted or
        /// left.
        /// </summary>
        private void ClearDragResources()
        {
            this._moveItem = null;
            this._addItems = null;
            this._dropData = null;
            this._hasAddtionalAudioStream = false;
            this.timelineVM.IsInsertLineVisible = false;
            this.ClearSectedAdorners();
            this._targetTrack = null;
            this._operateMode = TrackOperateMode.Insert;
            this._adjustOffset = 0;
        }

        /// <summary>
        /// Leaving the timeline ends the drag. DragDropExit is published, the drag state and the
        /// info tip are cleared, the source adorner is turned back on and the magnet cache is
        /// cleared. For Explorer drags only the exit event is published.
        /// </summary>
        public void OnDragLeave(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.DragDropExit, null, -1, -1));
                return;
            }
            if (!_isAllowDrop)
            {
                e.Effects = DragDropEffects.Link;
                this._effects = e.Effects;
            }

            EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.DragDropExit, null, -1, -1));
            ClearDragResources();
            EditingSolution.GetEvent<InfoFieldEvent>().Publish(new InfoFieldEventArgs(InfoFieldAction.Set, new TipMessage(InfoFieldType.Null, null)));
            UpdateSourceDragAdorner(e, true);
            timelineVM.MagnetHelper.ClearMagnetCache();
        }

        /// <summary>
        /// Updates the drag preview on each move. The status is set again from the payload every
        /// time, so a drop refused earlier can become allowed again. When nothing may be dropped,
        /// the insertion offset moves to the current time and the line is hidden.
        /// </summary>
        public void OnDragOver(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                e.Handled = true;
                return;
            }
            if (this._isValidDropObjects == false)
            {
                e.Effects = DragDropEffects.Link;
                e.Handled = true;
                return;
            }

            if (e.Data.GetDataPresent(typeof(MoveItem)))
            {
                this._dragStatus = DragStatus.Move;
            }
            else
            {
                this._dragStatus = DragStatus.AddNew;
            }

            if (!IsReasonableEvent(e))
            {
                e.Effects = DragDropEffects.Link;
                e.Handled = true;
                return;
            }

            // The effect starts fully allowed on every event and is narrowed to Link by any
            // refusal below.
            this._effects = DragDropEffects.All;
            this.UpdateAllowDragStatus(e);

            DraggingOverMoveCursorMarker();

            if (this._dragStatus != DragStatus.None)
            {
                _isAllowDrop = true;
                List<TrackViewModel> additionalOverlayTracks = new List<TrackViewModel>();
                double offset = this._adjustOffset;
                if (this._dragStatus == SelleVan.Common.DragStatus.Move)
                {
                    // The offset is raised to at least DefaultLeftOffset and may then be snapped
                    // by the magnet helper, as in OnDragEnter.
                    offset = offset >= this._moveItem.DefaultLeftOffset ? offset : this._moveItem.DefaultLeftOffset;
                    if (timelineVM.IsMagnetSelected)
                    {
                        offset = timelineVM.MagnetHelper.GetMagnetOffset(offset, this._moveItem.OriginalPoint, this._moveItem.DefaultLeftOffset, this._moveItem.SelectItems, _operateMode);
                    }

                    // Selected tracks are ordered so that the one furthest in the direction of the
                    // move comes first: ascending index for a negative offset, descending
                    // otherwise. MoveItems uses the same order.
                    if (this._trackOffset < 0)
                    {
                        this._moveItem.SelectTracks = this._moveItem.SelectTracks.OrderBy<TrackViewModel, int>(tk => tk.GetTrackIndex()).ToList<TrackViewModel>();
                    }
                    else
                    {
                        this._moveItem.SelectTracks = this._moveItem.SelectTracks.OrderByDescending<TrackViewModel, int>(tk => tk.GetTrackIndex()).ToList<TrackViewModel>();
                    }
                    foreach (TrackViewModel selectedTrackVM in this._moveItem.SelectTracks)
                    {
                        TrackViewModel trackVM = selectedTrackVM.GetAffectedTrack(_trackOffset);
                        if (trackVM == null && selectedTrackVM.GetTrackIndex() + _trackOffset > 0)
                        {
                            trackVM = selectedTrackVM;
                        }
                        if (null != trackVM)
                        {
                            var items = from viewItemVM in selectedTrackVM.Children
                                        where (viewItemVM as VisualItemViewModel).IsSelected
                                        select viewItemVM as VisualItemViewModel;
                            trackVM.UpdateDraggingAdrner(items.ToList<VisualItemViewModel>(), offset - this._moveItem.OriginalPoint);
                            additionalOverlayTracks.Add(trackVM);
                        }
                    }
                    double realOffset = offset - this._moveItem.OriginalPoint;
                    foreach (TrackViewModel selectedTrackVM in this._moveItem.SelectTracks)
                    {
                        TrackViewModel trackVM = selectedTrackVM.GetAffectedTrack(_trackOffset);
                        if (trackVM == null && selectedTrackVM.GetTrackIndex() + _trackOffset > 0)
                        {
                            trackVM = selectedTrackVM;
                        }

                        if (null != trackVM)
                        {
                            _isAllowDrop = trackVM.QueryCanDrop(realOffset, _operateMode, this._dragStatus, selectedTrackVM, this._hasAddtionalAudioStream);
                            if (!_isAllowDrop)
                            {
                                e.Effects = DragDropEffects.Link;
                                this._effects = e.Effects;
                                break;
                            }
                        }
                    }

                    this._orginalOffset = offset;
                    double insertOffset = TimeLineConstant.ConvertTimeToUIWidth((double)this.timelineVM.Zoom, this._moveItem.LeftItem.StartTime) + this._orginalOffset - this._moveItem.OriginalPoint;
                    if (this._operateMode == TrackOperateMode.Overlay)
                    {
                        additionalOverlayTracks = this.timelineVM.GetAllTracks().Where<TrackViewModel>(track => track.AllowAction).ToList<TrackViewModel>();
                    }
                    else if (this._operateMode == TrackOperateMode.Insert)
                    {
                        additionalOverlayTracks = null;
                    }
                    this.timelineVM.InsertOffset = insertOffset;
                    this.timelineVM.UpdateDraggingline(insertOffset, additionalOverlayTracks);
                }
                else if (this._dragStatus == DragStatus.AddNew)
                {
                    if (this._addItems != null && this._addItems.Count > 0)
                    {
                        AssetType mediaType = this._addItems[0].Type & TipSupportMediaTypes;
                    }

                    if (timelineVM.IsMagnetSelected)
                    {
                        offset = timelineVM.MagnetHelper.GetMagnetOffset(offset, this._addItems, _operateMode);
                    }

                    // For added items, the target track alone decides whether the drop fits.
                    this._isAllowDrop = this._targetTrack.QueryCanDrop(offset, this._operateMode, this._dragStatus, null, this._hasAddtionalAudioStream);
                    if (!this._isAllowDrop)
                    {
                        e.Effects = DragDropEffects.Link;
                        this._effects = e.Effects;
                    }
                    if (this._addItems != null && this._addItems.Count > 0)
                    {
                        UpdateSourceDragAdorner(e, false);
                    }
                    this._targetTrack.UpdateDraggingAdrner(this._addItems, offset);
                    if (this._targetTrack.IsVisible)
                    {
                        additionalOverlayTracks.Add(this._targetTrack);
                    }
                    this._orginalOffset = offset;
                    if (this._targetTrack is VideoTrackViewModel && (this._targetTrack as VideoTrackViewModel).IsAffectAudioTrack(this._addItems))
                    {
                        additionalOverlayTracks.Add((this._targetTrack as VideoTrackViewModel).AudioTrack);
                    }
                    if (this._operateMode == TrackOperateMode.Overlay)
                    {
                        additionalOverlayTracks = this.timelineVM.GetAllTracks().Where<TrackViewModel>(track => track.AllowAction).ToList<TrackViewModel>();
                    }
                    else if (this._operateMode == TrackOperateMode.Insert)
                    {
                        additionalOverlayTracks = null;
                    }

                    this.timelineVM.InsertOffset = this._orginalOffset;
                    this.timelineVM.UpdateDraggingline(this._orginalOffset, additionalOverlayTracks);
                }

                this._orginalOffset = offset;
            }
            else
            {
                // With no allowed drop, InsertOffset falls back to the current time's pixel
                // position. It is assigned only when it differs.
                double currentTimeWidth = TimeLineConstant.ConvertTimeToUIWidth((double)this.timelineVM.Zoom, this.timelineVM.CurrentTime);

                if (this.timelineVM.InsertOffset != currentTimeWidth)
                {
                    this.timelineVM.InsertOffset = currentTimeWidth;
                }

                this.timelineVM.IsInsertLineVisible = false;
            }
            // Marked handled so the event is not processed further along its route.
            e.Handled = true;
        }

        /// <summary>
        /// Turns the drag source's own adorner off while the drag is over the timeline, and back on
        /// when it leaves or drops. Only DragAssets payloads have one.
        /// </summary>
        private static void UpdateSourceDragAdorner(DragEventArgs e, bool isEnable)
        {
            if (e.Data.GetDataPresent(typeof(DragAssets)))
            {
                DragAssets dragItems = e.Data.GetData(typeof(DragAssets)) as DragAssets;
                if (dragItems != null)
                {
                    (dragItems).DragSource.IsDragAdornerEnable = isEnable;
                }
            }
        }

        /// <summary>
        /// Finishes a drag. The source adorner, insertion line, info tip and magnet cache are reset
        /// first. The status is then checked again against the state left by the last drag-over. A
        /// refused drop, or one with status None, publishes DragDropExit and clears the state. A
        /// move is applied at once through MoveItems. For added items the drop data is stored and
        /// ShowProgressDialog is called.
        /// </summary>
        public void OnDrop(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                return;
            }

            DragAssets dragItems = e.Data.GetData(typeof(DragAssets)) as DragAssets;
            if (dragItems != null)
            {
                (dragItems).DragSource.IsDragAdornerEnable = true;
            }

            this.timelineVM.IsInsertLineVisible = false;
            EditingSolution.GetEvent<InfoFieldEvent>().Publish(new InfoFieldEventArgs(InfoFieldAction.Set, new TipMessage(InfoFieldType.Null, null)));
            UpdateAllowDragStatus(e);
            timelineVM.MagnetHelper.ClearMagnetCache();
            if (_dragStatus == DragStatus.None || !_isAllowDrop)
            {
                EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.DragDropExit, null, -1, -1));
                ClearDragResources();
                return;
            }

            if (_dragStatus == DragStatus.Move)
            {
                MoveItems();
                return;
            }
            else 
            {
                timelineVM.IsInsertLineVisible = false;
                this.ClearSectedAdorners();
                // The data object is kept for AddItems, which builds the items from it.
                this._dropData = e.Data;
                ShowProgressDialog();
                
            }
        }

        private void ShowProgressDialog()
        {
        }

        /// <summary>
        /// Adds the dropped items while AddingAsynItemCount is raised. Afterwards, at background
        /// priority, it focuses the timeline and announces the first added item. The target track
        /// is copied first because ClearDragResources sets _targetTrack to null before the deferred
        /// code runs.
        /// </summary>
        private void _progressDialog_SourceInitialized(object sender, EventArgs e)
        {
            var track = this._targetTrack;
            timelineVM.AddingAsynItemCount++;
            IList<VisualItem> added = AddItems();
            ClearDragResources();
            timelineVM.AddingAsynItemCount--;
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                FocusTimeline();
                if (added != null && added.Count > 0)
                {
                    EditingSolution.GetEvent<ItemAddedEvent>().Publish(new ItemAddedEventArgs(new List<IMovieItem> { added[0] }));
                    // For an effect item, its view model is found on the copied track and a
                    // SetProperty action is published for it.
                    if (added[0] is EffectItem)
                    {
                        foreach (VisualItemViewModel item in track.Children)
                        {
                            if (item.DataModel == added[0])
                            {
                                EditingSolution.GetEvent<PropertyActionEvent>().Publish(new PropertyActionEventArgs(PropertyAction.SetProperty, item));
                            }
                        }
                    }
                }
            }));

        }

        /// <summary>
        /// Applies a move inside the timeline as one undo step. The pixel drag distance becomes a
        /// time offset, and startTimeToCheck and durationToCheck span the moved selection at its
        /// new place. Example: a left item at 1000, a right item at 3000 lasting 500 and a time
        /// offset of 400 give a start of 1400 and a duration of 2500. Tracks with a destination
        /// move there; tracks without one are first given a new or existing track.
        /// </summary>
        private void MoveItems()
        {
            timelineVM.UndoHistory.Start("Move items on timeline", EditingViewSolution.OnTimelineChanged);

            List<TrackViewModel> lastSelectedTracks = new List<TrackViewModel>();

            List<TrackViewModel> totalTracks = timelineVM.GetAllTracks();

            bool isDropItemStatusChanged = false;
            long startTimeWhenDragDrop = 0, endTimeWhenDragDrop = 0;
            if (this._dragStatus == SelleVan.Common.DragStatus.Move)
            {
                this._trackOffset = this._targetTrack.GetTrackIndex() - this._moveItem.StartTrackIndex;
                long timeOffset = TimeLineConstant.ConvertUIWidthToTime((double)this.timelineVM.Zoom, this._orginalOffset - this._moveItem.OriginalPoint);
                long startTimeToCheck = this._moveItem.LeftItem.StartTime + timeOffset;
                long durationToCheck = this._moveItem.RightItem.StartTime + this._moveItem.RightItem.Duration - this._moveItem.LeftItem.StartTime;

                Dictionary<TrackViewModel, TrackViewModel> draggedToTracks = new Dictionary<TrackViewModel, TrackViewModel>();
                List<TrackViewModel> canNotBeMovedTracks = new List<TrackViewModel>();
                List<TrackViewModel> draggedFromTracks = null;
                if (this._trackOffset < 0)
                {
                    draggedFromTracks = this._moveItem.SelectTracks.OrderBy<TrackViewModel, int>(tk => tk.GetTrackIndex()).ToList<TrackViewModel>();
                }
                else
                {
                    draggedFromTracks = this._moveItem.SelectTracks.OrderByDescending<TrackViewModel, int>(tk => tk.GetTrackIndex()).ToList<TrackViewModel>();
                }
                for (int i = 0; i < draggedFromTracks.Count; i++)
                {
                    TrackViewModel trackVM = draggedFromTracks[i].GetAffectedTrack(_trackOffset);
                    // Same destination rule as the preview: fall back to the source track when the
                    // shifted index is above 0. Otherwise the track has no destination and is
                    // handled below.
                    if (trackVM == null && draggedFromTracks[i].GetTrackIndex() + _trackOffset > 0)
                    {
                        trackVM = draggedFromTracks[i];
                    }
                    if (null != trackVM)
                    {
                        lastSelectedTracks.Add(trackVM);
                        draggedToTracks.Add(draggedFromTracks[i], trackVM);
                    }
                    else
                    {
                        canNotBeMovedTracks.Add(draggedFromTracks[i]);
                    }
                }

                // Tracks without a destination are handled from the highest index down.
                canNotBeMovedTracks = canNotBeMovedTracks.OrderByDescending(track => track.GetTrackIndex()).ToList();
                bool canOverwrite = false;
                // Holding either Ctrl key sets canOverwrite, which is passed to every
                // MoveIemsToTrack call.
                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    canOverwrite = true;
                }
                for (int i = 0; i < canNotBeMovedTracks.Count; i++)
                {
                    TrackViewModel toTrack = null;
                    // A video track without a destination gets a new video track; any other track
                    // gets an audio track.
                    bool reverseAction = canNotBeMovedTracks[i] is VideoTrackViewModel;
					bool hasHandle = false;

                    // try to find a track that already exist, which will be e.g. AudioTrack when the background video is to move down to the created audio track
					if (i > 0)
					{
						// If an earlier track in this list is relative to this non-video track, an
						// audio track is already available. The items then go to the audio track
						// of the second child, which is made visible.
						for (int j = 0; j < i; j++)
						{
							if (canNotBeMovedTracks[i].IsRelativeTrack(canNotBeMovedTracks[j]))
							{
                                if (!reverseAction)
                                {
                                    toTrack = (this.timelineVM.Children[1] as VideoTrackViewModel).AudioTrack;
                                    toTrack.IsVisible = true;
                                    isDropItemStatusChanged |= canNotBeMovedTracks[i].MoveIemsToTrack(toTrack, timeOffset, this._operateMode, startTimeToCheck, durationToCheck, canOverwrite);
								    hasHandle = true;
								    break;
								}
                            }
						}
					}
                    // in case the relative track doesn't exist, e.g. the background video is to move to a regular video track when no audio track exist, then create a new relative track (audio track)
                    if (!hasHandle)
                    {
                        // Otherwise a new track is added. The code then takes the second child for
                        // a video track, or the audio track of the third child from the end, so it
                        // relies on AddTrack placing the new track there.
                        timelineVM.AddTrack(reverseAction, !reverseAction);

                        // move the selected items to that newly created track
                        toTrack = reverseAction ? this.timelineVM.Children[1] as TrackViewModel :
                            (this.timelineVM.Children[this.timelineVM.Children.Count - 3] as VideoTrackViewModel).AudioTrack;
                        isDropItemStatusChanged |= canNotBeMovedTracks[i].MoveIemsToTrack(toTrack, timeOffset, this._operateMode, startTimeToCheck, durationToCheck, canOverwrite);
                    }
                }

                foreach (KeyValuePair<TrackViewModel, TrackViewModel> item in draggedToTracks)
                {
                    // Tracks with a destination move after the unplaced ones.
                    // isDropItemStatusChanged collects whether any move reported a change.
                    isDropItemStatusChanged |= item.Key.MoveIemsToTrack(item.Value, timeOffset, this._operateMode, startTimeToCheck, durationToCheck, canOverwrite);
                }

                // In Overlay mode, if anything changed, every other track that allows actions is
                // shifted over the moved span.
                if (this._operateMode == TrackOperateMode.Overlay & isDropItemStatusChanged)
                {
                    foreach (TrackViewModel track in totalTracks)
                    {
                        if (!lastSelectedTracks.Contains(track) && track.AllowAction)
                        {
                            track.ShiftTrack(startTimeToCheck, durationToCheck);
                        }
                    }
                }

                this._moveItem = null;
            }

            // DragDropExit is published and the state is cleared before the undo transaction is
            // committed.
            EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.DragDropExit, null, -1, -1));
            ClearDragResources();

            timelineVM.UndoHistory.Commit();

            if (startTimeWhenDragDrop < endTimeWhenDragDrop)
            {
                timelineVM.OnAssetsDropped(startTimeWhenDragDrop, endTimeWhenDragDrop);
            }
            // Refreshes the commands that depend on the selection.
            timelineVM.UpdateSelectionCommands();
        }

        /// <summary>
        /// Builds the items from the dropped data and inserts them as one undo step. In Overlay
        /// mode, the target track and any affected audio track are recorded first. After insertion,
        /// every other track that allows actions is shifted by the items' total duration at the
        /// drop time. The span of the new items is then reported through OnAssetsDropped.
        /// </summary>
        private IList<VisualItem> AddItems()
        {
            List<VisualItem> items = null;
            if (this._dragStatus == DragStatus.AddNew)
            {
                items = TimelineHelper.GetVisualItemFromDataObject(this._dropData);
            }
            timelineVM.UndoHistory.Start("Add items to timeline", EditingViewSolution.OnTimelineChanged);

            long startTimeWhenDragDrop = 0, endTimeWhenDragDrop = 0;
            if (this._dragStatus == DragStatus.AddNew)
            {
                // The previous selection is cleared; the static AddItems marks the new items as
                // selected.
                timelineVM.ClearAllSelectors();
                items = TimelineHelper.GetVisualItemFromDataObject(this._dropData);
                if (items != null && items.Count > 0)
                {
                    List<TrackViewModel> allTrackViewModels = null;
                    List<TrackViewModel> draggedTracks = null;
                    if (this._operateMode == TrackOperateMode.Overlay)
                    {
                        allTrackViewModels = timelineVM.GetAllTracks();
                        draggedTracks = new List<TrackViewModel>();
                        draggedTracks.Add(this._targetTrack);
                        if (this._targetTrack is VideoTrackViewModel && (this._targetTrack as VideoTrackViewModel).IsAffectAudioTrack(this._addItems))
                        {
                            draggedTracks.Add((this._targetTrack as VideoTrackViewModel).AudioTrack);
                        }
                    }
                    AddItems(items, timelineVM, this._targetTrack, this._orginalOffset, this._operateMode);
                    // The span is taken from the first item's start and the last item's end.
                    startTimeWhenDragDrop = items.First().StartTime;
                    endTimeWhenDragDrop = items.Last().StartTime + items.Last().Duration;
                    if (this._operateMode == TrackOperateMode.Overlay && allTrackViewModels != null && draggedTracks != null)
                    {
                        foreach (TrackViewModel track in allTrackViewModels)
                        {
                            if (!draggedTracks.Contains(track) && track.AllowAction)
                            {
                                track.ShiftTrack(TimeLineConstant.ConvertUIWidthToTime((double)this.timelineVM.Zoom, this._orginalOffset), items.Sum(item => item.Duration));
                            }
                        }
                    }
                    this._targetTrack.IsDraggingAdornerVisiable = false;
                    // Focus returns to the track viewer after the drop.
                    this.trackContentViewer.Focus();
                }
            }

            EditingSolution.GetEvent<ItemActionEvent>().Publish(new ItemActionEventArgs(ItemAction.DragDropExit, null, -1, -1));

            timelineVM.UndoHistory.Commit();

            if (startTimeWhenDragDrop < endTimeWhenDragDrop)
            {
                timelineVM.OnAssetsDropped(startTimeWhenDragDrop, endTimeWhenDragDrop);
            }

            return items;
        }

        /// <summary>
        /// Inserts items into a track at a pixel offset. Custom text and effect items load their
        /// properties first, and outside Overlay mode the items may be rebuilt to snap to audio
        /// beat markers. All items are marked selected, and source items get the default scale
        /// effect from the current settings. A single seamless audio item inserted in Insert mode
        /// is trimmed against what follows it. Null or empty input, or a null view model or track,
        /// does nothing.
        /// </summary>
        public static void AddItems(List<VisualItem> addItems, TimelineViewModel timelineVM, TrackViewModel targetTrack, double orginalOffset, TrackOperateMode operateMode = TrackOperateMode.Insert)
        {
            if (addItems == null || addItems.Count <= 0)
            {
                return;
            }

            if (timelineVM == null || targetTrack == null)
            {
                return;
            }

            // Taken before insertion, so the seamless trim below measures against the timeline
            // length from before these items.
            long totalDuration = timelineVM.DurationWithInvisilbleItems;
            foreach (VisualItem item in addItems)
            {
                TextItem txtItem = item as TextItem;
                if (txtItem != null && txtItem.IsCustom)
                {
                    txtItem.LoadMyProperties();
                }
                else
                {
                    EffectItem effectItem = item as EffectItem;
                    if (effectItem != null && effectItem.IsCustom)
                    {
                        effectItem.LoadMyProperties();
                    }
                }
            }
            
            IList<VisualItem> value = null;
            
            // Beat snapping runs only when the data model reports audio items with beats for this
            // track and time. The rebuilt list replaces the input only when it is not empty. value
            // receives the items that are later inserted by time instead of by offset.
            if (operateMode != TrackOperateMode.Overlay && addItems.Count > 0)
            {
                long startTime = TimeLineConstant.ConvertUIWidthToTime((double)timelineVM.Zoom, orginalOffset);
                var storyboardItems = AudioBeatRuleHelper.GetAudioItemsWithBeats(timelineVM.DataModel, targetTrack.DataModel, startTime);
                if (storyboardItems.Count > 0)
                {
                    bool isBeatChanged;
                    List<VisualItem> bmItems = AudioBeatRuleHelper.RebuildItemsBySnapToBeatMarker(startTime, addItems, storyboardItems, out isBeatChanged, out value);
                    if (bmItems.Count > 0)
                    {
                        addItems = bmItems;
                    }
                }
            }
            foreach (VisualItem item in addItems)
            {
                item.IsSelected = true;
            }

            // On a video track with such items, each item is inserted on its own. Items in value
            // go straight to the data model at the drop time, and the rest go through InsertItems
            // at the pixel offset.
            if (value != null && value.Count > 0 && targetTrack is VideoTrackViewModel)
            {
                long startTime = TimeLineConstant.ConvertUIWidthToTime((double)timelineVM.Zoom, orginalOffset);
                List<VisualItem> insertItem = new List<VisualItem>();
                foreach (VisualItem item in addItems)
                {
                    insertItem.Clear();
                    insertItem.Add(item);
                    if (!value.Contains(item))
                    {
                        targetTrack.InsertItems(insertItem, orginalOffset, operateMode);
                    }
                    else
                    {
                        targetTrack.DataModel.Insert(insertItem, startTime, operateMode);
                    }
                }
            }
            else
            {
                targetTrack.InsertItems(addItems, orginalOffset, operateMode);
            }

            foreach (var item in addItems)
            {
                SourceItem sourceItem = item as SourceItem;
                if (sourceItem != null)
                {
                    sourceItem.SetDefaultScaleEffectValueBySetting(EditingSolution.Manager.CurrentItem.Setting);
                }
            }

            // Do post-function for the last seamless item
            if (addItems.Count == 1 && ((addItems[0] as AudioItem) != null) && (addItems[0] as AudioItem).IsSeamless && operateMode == TrackOperateMode.Insert)
            {
                // The gap is the old timeline end minus this item's end; when another item follows
                // on the track, it is that item's start minus this item's end instead. The signed
                // gap is passed to Trim. Example: old end 10000 and an item at 2000 lasting 7000
                // with nothing after it give 1000. A zero gap, or a start at or after the old end,
                // skips the trim.
                VisualItem audioItem = addItems[0];
                
                // Check the end
                long duration = totalDuration - audioItem.StartTime - audioItem.Duration;
                if (audioItem.StartTime < totalDuration && duration != 0)
                {
                    int index = targetTrack.DataModel.ReadOnlyItems.IndexOf(audioItem);
                    if (index < targetTrack.DataModel.ReadOnlyItems.Count - 1)
                    {
                        duration = targetTrack.DataModel.ReadOnlyItems[index + 1].StartTime - audioItem.StartTime - audioItem.Duration;
                    }
                    audioItem.Trim(false, duration, false);
                }
            }
        }
        #endregion
    }

}
