/*
 * Translates pointer, scroll and drag events on a timeline view into timeline times and back,
 * using TimeLineConstant conversions at the view model's Zoom. AttachUIEvent finds named parts of
 * the timeline, caches several scroll viewers and grids in fields and subscribes the handlers;
 * DetachUIEvent removes them. Methods that read the cached fields, such as UpdateZoomBar,
 * InitAddItemGrid and GetOffSet, assume AttachUIEvent has already run. Dragging the time cursor
 * runs on a DispatcherTimer that polls the mouse while the cursor element holds capture and calls
 * MoveTimeCursor, which clamps, scrolls and sets CurrentTime. Dragging MoveItem data goes through
 * OnDragEnter, OnDragOver and OnDrop, which share _moveItem, _isAllowDrop and _dragStatus:
 * OnDragOver previews placement and snapping, and OnDrop passes the final offset to MoveItems,
 * which reinserts the items and records one undo operation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using DorleRex.Editing.Async;
using DorleRex.Helper;
using DorleRex.Playback;
using DorleRex.Resources.I18N;
using DorleRex.Timeline.Helper;
using DorleRex.Timeline.ViewModels;
using DorleRex.UserControls.TabSubtitleRelated;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;

namespace DorleRex.Timeline.Helper
{
    /// <summary>
    /// Serves one timeline element and one view model, both given to the constructor; the
    /// IEventHelper region holds the attach and detach of UI handlers, and the drag&amp;drop region
    /// holds the IDragDropHandler callbacks.
    /// </summary>
    public class TimelineEventHelper : IEventHelper, IDragDropHandler
    {
        #region Fields

        /// <summary>
        /// Most handlers read Zoom, CurrentTime and CurrentEditTrack from this view model and write
        /// flags such as IsSnapped and IsShowDraggingShadow back to it.
        /// </summary>
        private readonly TimelineViewModel timelineVM;
        /// <summary>
        /// Interval in milliseconds for the time cursor drag timer; the timer is created with it
        /// and SelectTimerInterval assigns it again on each tick.
        /// </summary>
        internal const int SHORT_DRAG_TIME = 2;
        internal const int LONG_DRAG_TIME = 2;
        internal const int SHORT_TRACK_TIME = 5;
        /// <summary>
        /// Root element from the constructor; every named part is looked up with FindName on it,
        /// and several scroll helpers return early when it is null.
        /// </summary>
        private FrameworkElement timeline;
        /// <summary>
        /// Cached by AttachUIEvent from "TimeBarContentContainer"; OnDragEnter and GetOffSet
        /// measure the drag pointer's x relative to it.
        /// </summary>
        private FrameworkElement visualItemContentRoot;

        /// <summary>
        /// Content track viewer cached by AttachUIEvent; its ActualWidth drives the minimum zoom in
        /// UpdateZoomBar, ZoomToView and the size handler, and DetachUIEvent unsubscribes through
        /// it.
        /// </summary>
        private ScrollViewer trackContentViewer;

        /// <summary>
        /// Subtracted from the viewer width in every zoom ratio; AttachUIEvent sets it to 0.
        /// </summary>
        private double trackContentViewerVerticalScrollBarWidth;

        // Timer to drag the time cursor
        private DispatcherTimer timeCursorTimer;

        // Cursor drag delta
        private double mouseDownDelta;

        //drag and drop
        private bool _isValidDropObjects = false;
        /// <summary>
        /// Cursors are loaded from pack resources once per instance; NoCursor is shown where
        /// CanAddNewItem rejects the pointer time, the other two where a subtitle or zoom item can
        /// be added.
        /// </summary>
        private Cursor NoCursor = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/DorleRex;Component/Resources/Cursors/Unavail.cur")).Stream);
        private Cursor AddSubtitleItemCursor = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/DorleRex;Component/Resources/Cursors/Add_subtitle.cur")).Stream);
        private Cursor AddZoomItemCursor = new Cursor(Application.GetResourceStream(new Uri("pack://application:,,,/DorleRex;Component/Resources/Cursors/Add_zoom.cur")).Stream);
        /// <summary>
        /// Whether the current drag position is a legal drop; OnDragOver recomputes it on each call
        /// and OnDrop refuses to move anything while it is false.
        /// </summary>
        private bool _isAllowDrop = true;

        /// <summary>
        /// Half-second one-shot timer that ends the forced cursor started by ForceForbiddenCursor.
        /// </summary>
        private DispatcherTimer _cursorTimer;
        /// <summary>
        /// Set to Move whenever the dragged data carries a MoveItem; OnDrop and MoveItems act on
        /// items only in that state.
        /// </summary>
        private DragStatus _dragStatus;
        /// <summary>
        /// Dragged selection read from the drag data in OnDragOver and OnDrop; GetOffSet and
        /// MoveItems dereference it, and ClearDragResources sets it back to null.
        /// </summary>
        private MoveItem _moveItem;
        /// <summary>
        /// Holds the data of a drop whose status is neither None nor Move; cleared by
        /// ClearDragResources.
        /// </summary>
        private IDataObject _dropData;
        private WeakReference _lastClickedItem = new WeakReference(null);
        /// <summary>
        /// Last drag effect recorded by the drag handlers.
        /// </summary>
        private DragDropEffects _effects = DragDropEffects.All;

        /// <summary>
        /// Rounded entry x of the current drag, recorded by OnDragEnter.
        /// </summary>
        private double _orginalOffset;

        /// <summary>
        /// Also set to the rounded entry x by OnDragEnter, and reset to 0 by ClearDragResources.
        /// </summary>
        private double _adjustOffset;

        #endregion

        #region Public Methods
        /// <summary>
        /// Only stores the references and prepares the cursor timer; no UI event is hooked until
        /// AttachUIEvent is called.
        /// </summary>
        public TimelineEventHelper(FrameworkElement timelineUI, TimelineViewModel timelineViewModel)
        {
            timeline = timelineUI;
            this.timelineVM = timelineViewModel;
            _cursorTimer = new DispatcherTimer();
            _cursorTimer.Interval = TimeSpan.FromSeconds(0.5);
            _cursorTimer.Tick += _cursorTimer_Tick;
        }

        /// <summary>
        /// GetOffSet adds the time bar's HorizontalOffset minus this value to the pointer x; with
        /// the time bar at 300 and this at 200, the x grows by 100.
        /// </summary>
        public double HorizontalOffset { get; set; }

        /// <summary>
        /// Ends a time cursor drag by releasing capture and stopping the polling timer, so the next
        /// tick cannot move the cursor again.
        /// </summary>
        private void timeCursor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);
            if (timeCursorTimer != null)
            {
                timeCursorTimer.Stop();
            }

            e.Handled = true;
        }

        /// <summary>
        /// Starts a time cursor drag. mouseDownDelta keeps the gap between the press point and the
        /// cursor's x so the cursor does not jump under the pointer: cursor at 400 and press at 405
        /// give 5, and a later pointer x of 505 moves the cursor to 500.
        /// </summary>
        private void timeCursor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var pTimeline = timeline.FindName("TimelineGrid") as Grid;
            if (pTimeline == null)
            {
                return;
            }
            mouseDownDelta = Mouse.GetPosition(pTimeline).X - TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.CurrentTime);

            // Capture keeps IsMouseCaptured true on the cursor element even after the pointer
            // leaves it, and the timer tick moves the cursor only while that holds.
            var ctrl = sender as UIElement;
            Mouse.Capture(ctrl);
            // The timer is created once and reused by later drags, so only one Tick handler is
            // ever attached.
            if (timeCursorTimer == null)
            {
                timeCursorTimer = new DispatcherTimer();
                timeCursorTimer.Interval = TimeSpan.FromMilliseconds(SHORT_DRAG_TIME);
                timeCursorTimer.Tick += timeCursorTimer_Tick;
            }
            this.timeCursorTimer.Start();

            e.Handled = true;
        }

        /// <summary>
        /// Moves the cursor on a timer tick, not on mouse-move events.
        /// </summary>
        private void timeCursorTimer_Tick(object sender, EventArgs e)
        {
            // A release that never reached the cursor element's MouseLeftButtonUp ends the drag
            // here instead.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                Mouse.Capture(null);
                if (this.timeCursorTimer != null)
                {
                    this.timeCursorTimer.Stop();
                }
                return;
            }
            var ctrTimeTickGrid = timeline.FindName("TimeTickGrid") as Grid;
            var ctrlTimeCursor = timeline.FindName("TimeCursor") as UIElement;
            if (ctrTimeTickGrid == null || ctrlTimeCursor == null)
            {
                return;
            }

            // If another element has taken capture, the tick leaves the cursor where it is.
            if (ctrlTimeCursor.IsMouseCaptured)
            {
                // Subtracting mouseDownDelta keeps the grab offset from the press.
                var position = Mouse.GetPosition(ctrTimeTickGrid).X - mouseDownDelta;
                this.MoveTimeCursor(position);
                this.SelectTimerInterval(this.timeCursorTimer);
            }
        }

        /// <summary>
        /// Moves CursorMarker to the pointer x while the pointer is inside the content track
        /// viewport; the marker's width is taken off the allowed x range so it stays inside the
        /// viewport, and outside that area the marker is left where it is.
        /// </summary>
        private void timelineTracks_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ScrollViewer trackWithLabelViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            FrameworkElement CursorMarker = timeline.FindName("CursorMarker") as FrameworkElement;
            if (trackWithLabelViewer == null || CursorMarker == null)
            {
                return;
            }
            double trackWithLabelWidth = trackWithLabelViewer.ViewportWidth;
            double trackWithLabelHeight = trackWithLabelViewer.ViewportHeight;
            double x = e.GetPosition(trackWithLabelViewer).X;

            double positionY = Mouse.GetPosition(trackWithLabelViewer).Y;
            if (x >= 0 && x <= (trackWithLabelWidth - CursorMarker.ActualWidth) && positionY >= 0 &&
                positionY <= trackWithLabelHeight)
            {
                Thickness thickness = new Thickness(x, 0, 0, 0);
                CursorMarker.Margin = thickness;
                CursorMarker.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Makes CursorMarker follow the pointer over the time bar. While trimming or adding a
        /// visual item it also seeks to the pointer time, snaps to the current time, places
        /// addItemGrid and sets the cursors according to whether an item can be added there.
        /// </summary>
        private void timeBarScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            this.timelineVM.IsShowAddVisualItem = true;

            ScrollViewer timeBarScrollViewer = (ScrollViewer)sender;
            FrameworkElement timelines = timeline.FindName("timelines") as FrameworkElement;
            FrameworkElement trimgrid = timeline.FindName("trimgrid") as FrameworkElement;
            FrameworkElement TimelineSubtitleItems = timeline.FindName("TimelineSubtitleItems") as FrameworkElement;
            FrameworkElement TimelineZoomItems = timeline.FindName("TimelineZoomItems") as FrameworkElement;

            FrameworkElement CursorMarker = timeline.FindName("CursorMarker") as FrameworkElement;
            if (CursorMarker == null)
            {
                return;
            }
            // Records whether this move snapped, so IsSnapped can be cleared at the end when it
            // did not.
            bool isSnapto = false;
            double timeBarScrollViewerWidth = timeBarScrollViewer.ViewportWidth;
            double timeBarScrollViewerHeight = timeBarScrollViewer.ViewportHeight;
            double x = e.GetPosition(timeBarScrollViewer).X;

            double positionY = Mouse.GetPosition(timeBarScrollViewer).Y;
            if (x >= 0 && x <= (timeBarScrollViewerWidth - CursorMarker.ActualWidth) && positionY >= 0 &&
                positionY <= timeBarScrollViewerHeight)
            {
                // Inside the viewport the marker's left margin is the pointer x shifted by
                // TrimOffset.
                Thickness thickness = new Thickness(x + timelineVM.TrimOffset, 0, 0, 0);
                CursorMarker.Margin = thickness;
                CursorMarker.Visibility = Visibility.Visible;

                if (timelineVM.IsTrimming || timelineVM.IsAddingVisualItem)
                {
                    var ctrTimelineGrid = timeline.FindName("TimelineGrid") as Grid;
                    if (ctrTimelineGrid == null)
                    {
                        return;
                    }
                    // positionX is measured in TimelineGrid and x in the scroll viewer, so
                    // (positionX - x) is the distance between the two origins and converts between
                    // them.
                    double positionX = Mouse.GetPosition(ctrTimelineGrid).X;
                    // Snaps when the pointer is within 10 px of the current time: with the current
                    // time drawn at 500 and the pointer at 507, the marker is set to 500 -
                    // (positionX - x), the current time in viewport coordinates.
                    if (Math.Abs(positionX - TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.CurrentTime)) <= 10)
                    {
                        var actualOffset = TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.CurrentTime);
                        thickness = new Thickness(actualOffset - (positionX - x), 0, 0, 0);
                        CursorMarker.Margin = thickness;
                        timelineVM.IsSnapped = true;
                        isSnapto = true;
                    }
                    // Converts the marker back to TimelineGrid coordinates and then to a time;
                    // after a snap this yields the current time itself.
                    var time = TimeLineConstant.ConvertUIWidthToTime(this.timelineVM.Zoom, (CursorMarker.Margin.Left + (positionX - x)));
                    // Seeking on each move keeps the preview frame under the pointer while
                    // trimming or adding.
                    this.timelineVM.Seek(time);
                    if (timelineVM.IsAddingVisualItem)
                    {
                        var addItemGrid = timeline.FindName("addItemGrid") as FrameworkElement;
                        if (addItemGrid != null)
                        {
                            addItemGrid.Margin = new Thickness(CursorMarker.Margin.Left + (positionX - x), 0, 0, 0);
                        }
                        if (timelines != null && timelineVM.CurrentEditTrack != null)
                        {
                            if (!isSnapto)
                            {
                                timelineVM.IsSnapped = false;
                            }
                            // When the time is not free, all four areas show the unavailable
                            // cursor and the method returns before the final reset; IsSnapped was
                            // already cleared just above if no snap happened.
                            if (!timelineVM.CurrentEditTrack.CanAddNewItem(time))
                            {
                                timelines.Cursor = this.NoCursor;
                                trimgrid.Cursor = this.NoCursor;
                                TimelineSubtitleItems.Cursor = NoCursor;
                                TimelineZoomItems.Cursor = NoCursor;

                                return;
                            }
                            // The timeline and trim areas show the cursor that matches the edited
                            // track's type, while the subtitle and zoom rows always show their own
                            // cursor.
                            timelines.Cursor = timelineVM.CurrentEditTrack is SubtitleTrack ? this.AddSubtitleItemCursor: this.AddZoomItemCursor;
                            trimgrid.Cursor = timelineVM.CurrentEditTrack is SubtitleTrack ? this.AddSubtitleItemCursor : this.AddZoomItemCursor;
                            TimelineSubtitleItems.Cursor = AddSubtitleItemCursor;
                            TimelineZoomItems.Cursor = AddZoomItemCursor;

                        }
                    }
                }
                else
                {
                    // Outside trim and add modes the four areas go back to the arrow cursor.
                    timelines.Cursor = Cursors.Arrow;
                    trimgrid.Cursor = Cursors.Arrow;
                    TimelineSubtitleItems.Cursor = Cursors.Arrow;
                    TimelineZoomItems.Cursor = Cursors.Arrow;
                }

            }
            // Clears the snap flag on every move that did not snap, including moves outside the
            // viewport.
            if (!isSnapto)
            {
                timelineVM.IsSnapped = false;
            }
        }

        /// <summary>
        /// Places addItemGrid at the marker, converted from time bar viewport coordinates to
        /// TimelineGrid coordinates the same way the time bar handler does.
        /// </summary>
        public void InitAddItemGrid()
        {
            var CursorMarker = timeline.FindName("CursorMarker") as FrameworkElement;
            if (CursorMarker == null)
            {
                return;
            }
            var ctrTimelineGrid = timeline.FindName("TimelineGrid") as Grid;
            if (ctrTimelineGrid == null)
            {
                return;
            }
            var addItemGrid = timeline.FindName("addItemGrid") as FrameworkElement;
            if (addItemGrid != null)
            {
                // Reads the cached time bar viewer, so AttachUIEvent must have run first.
                double offsetX = Mouse.GetPosition(this.timeBarScrollViewer).X;
                double positionX = Mouse.GetPosition(ctrTimelineGrid).X;
                addItemGrid.Margin = new Thickness(CursorMarker.Margin.Left + (positionX - offsetX), 0, 0, 0);
            }

        }


        /// <summary>
        /// Recomputes MinZoom as log2 of viewport width over content width at zoom 1: a viewport of
        /// 800 against 3200 gives a ratio of 0.25 and MinZoom -2.
        /// </summary>
        private void trackContentViewer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var scrollviewerWidth = TimeLineConstant.ConvertTimeToUIWidth(1, TimeLineConstant.GetScrollViewerTime(timelineVM.DurationWithInvisilbleItems, FrameRate));
            // A zero content width is skipped, since it would make the ratio infinite.
            if (scrollviewerWidth != 0)
            {
                // Adds the size change (NewSize - PreviousSize) to the sender's ViewportWidth.
                var ratio = ((sender as ScrollViewer).ViewportWidth + e.NewSize.Width - e.PreviousSize.Width) / scrollviewerWidth;
                if (ratio <= 0)
                {
                    // When that ratio is zero or negative, it falls back to the cached viewer's
                    // ActualWidth minus the scrollbar width.
                    ratio = (trackContentViewer.ActualWidth - this.trackContentViewerVerticalScrollBarWidth) / TimeLineConstant.ConvertTimeToUIWidth(1, TimeLineConstant.GetScrollViewerTime(timelineVM.DurationWithInvisilbleItems, FrameRate));
                }
                this.timelineVM.MinZoom = Math.Log(ratio, 2);
            }
        }

        /// <summary>
        /// Brings the time cursor back into view after the edited value changes.
        /// </summary>
        private void EditorValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ScrollKeepTimeCursorVisible();
        }

        private double FrameRate => this.timelineVM.FrameRate;

        /// <summary>
        /// Keeps the time bar scrolled horizontally in step with the content tracks.
        /// </summary>
        private void TrackContentViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer timeBarScrollViewer = ((FrameworkElement)sender).FindName("TimeBarContainer") as ScrollViewer;
            if (timeBarScrollViewer == null)
            {
                return;
            }
            // Vertical-only scrolls leave the time bar alone, since it only follows horizontal
            // movement.
            if (e.HorizontalChange != 0)
            {
                timeBarScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
            }
        }
        /// <summary>
        /// Hides the marker while the time cursor is dragged with the left button.
        /// </summary>
        private void TimeCursorMouseMove(object sender, MouseEventArgs e)
        {
            FrameworkElement CursorMarker = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
            if (CursorMarker == null)
            {
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                CursorMarker.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Pressing on the tick grid hides the marker and releasing shows it again, so the marker
        /// does not compete with the cursor during a click.
        /// </summary>
        private void TimeTickGridPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement CursorMarker = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
            if (CursorMarker == null)
            {
                return;
            }
            CursorMarker.Visibility = Visibility.Collapsed;
        }

        private void TimeTickGridPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement CursorMarker = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
            if (CursorMarker == null)
            {
                return;
            }
            CursorMarker.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Clears IsShowAddVisualItem, which the time bar handler sets back to true; the marker is
        /// hidden while the left button is held and shown otherwise.
        /// </summary>
        private void TimeTickGridPreviewMouseMove(object sender, MouseEventArgs e)
        {
            this.timelineVM.IsShowAddVisualItem = false;
            FrameworkElement CursorMarker = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
            if (CursorMarker == null)
            {
                return;
            }

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                CursorMarker.Visibility = Visibility.Collapsed;
            }
            else
            {
                CursorMarker.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hides the marker while the left button is held over the time display.
        /// </summary>
        private void TimeDisplayerMouseMove(object sender, MouseEventArgs e)
        {
            FrameworkElement CursorMarker = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
            if (CursorMarker == null)
            {
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                CursorMarker.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Typed input on the time display keeps the time cursor in view.
        /// </summary>
        private void TimeDisplayerTextInput(object sender, RoutedEventArgs e)
        {
            ScrollKeepTimeCursorVisible();
        }


        internal void UpdateDraggingLine(double offset, List<double> arrowPoints)
        {
        }

        /// <summary>
        /// Uses the same MinZoom formula as the size handler, but with the cached viewer's
        /// ActualWidth; it needs trackContentViewer from AttachUIEvent.
        /// </summary>
        internal void UpdateZoomBar()
        {
            var scrollviewerWidth = TimeLineConstant.ConvertTimeToUIWidth(1, TimeLineConstant.GetScrollViewerTime(this.timelineVM.DurationWithInvisilbleItems, this.FrameRate));
            if (scrollviewerWidth != 0)
            {
                var ratio = (this.trackContentViewer.ActualWidth - trackContentViewerVerticalScrollBarWidth) / scrollviewerWidth;
                this.timelineVM.MinZoom = Math.Log(ratio, 2);
            }
        }

        /// <summary>
        /// Fits the whole duration into the viewport and scrolls back to the start. The slider
        /// value is min(1, viewport width / length / ONE_FRAME_WIDTH): a width of 1000 against
        /// length × ONE_FRAME_WIDTH of 4000 gives 0.25 and a ZoomBarValue of -2, so the value never
        /// rises above 0.
        /// </summary>
        internal void ZoomToView()
        {
            if (this.timelineVM.DurationWithInvisilbleItems > 0)
            {
                // Truncating to long can give 0; the double division then gives infinity, Min
                // clamps the value to 1 and ZoomBarValue becomes 0.
                long length = (long)(this.timelineVM.DurationWithInvisilbleItems / TimeLineConstant.MAX_ZOOM_RATE);
                double sliderValue = Math.Min(1d, (this.trackContentViewer.ActualWidth - trackContentViewerVerticalScrollBarWidth) / 
                    length / TimeLineConstant.ONE_FRAME_WIDTH);
                this.timelineVM.ZoomBarValue = Math.Log(sliderValue, 2);
                ScrollTimelineHorizontal(0);
            }
        }

        internal void SetInsertLineVisibility(bool bVisible)
        {
        }

        /// <summary>
        /// Sets the drag timer's interval by comparing the pointer with the time bar viewport;
        /// inside and outside the viewport the value assigned is SHORT_DRAG_TIME milliseconds.
        /// </summary>
        internal void SelectTimerInterval(DispatcherTimer timer)
        {
            var ctrTimeBarContainer = timeline.FindName("TimeBarContainer") as ScrollViewer;
            if (ctrTimeBarContainer == null)
            {
                return;
            }
            var position = Mouse.GetPosition(ctrTimeBarContainer).X;
            if ((position > ctrTimeBarContainer.ViewportWidth) || (position < 0))
            {
                timer.Interval = TimeSpan.FromMilliseconds(SHORT_DRAG_TIME);
            }
            else
            {
                timer.Interval = TimeSpan.FromMilliseconds(SHORT_DRAG_TIME);
            }
        }

        /// <summary>
        /// Clamps the requested x to the range 0 to the content width (with a width of 2000, -30
        /// becomes 0 and 2500 becomes 2000), rounds it with GetRoundUIWidthFromUIWidth, scrolls it
        /// into view and only then converts it to the new current time.
        /// </summary>
        internal void MoveTimeCursor(double requiredPositionX)
        {
            double timelinewidth = GetTimelineContentWidth();

            if (requiredPositionX < 0)
            {
                requiredPositionX = 0;
            }
            else if (requiredPositionX > timelinewidth)
            {
                requiredPositionX = timelinewidth;
            }
            double uiWidth = TimeLineConstant.GetRoundUIWidthFromUIWidth(this.timelineVM.Zoom, requiredPositionX);

            ScrollTimelineHorizontal(uiWidth);

            long time = TimeLineConstant.ConvertUIWidthToTime(this.timelineVM.Zoom, uiWidth);
            // Repeated ticks at the same position do not call SetCurrentTime again.
            if (this.timelineVM.CurrentTime != time)
            {
                this.timelineVM.SetCurrentTime(time);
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
        /// Centres viewTime in the content viewport through the minimal scroll of
        /// ScrollTimelineHorizontal. With offset 1000 and width 800 the middle is 1400; a target at
        /// 1600 passes 2000, which scrolls to 1200 so the middle becomes 1600, and a target at 1200
        /// passes 800, which becomes the new offset so the middle is 1200.
        /// </summary>
        internal void ScrollKeepView(long viewTime)
        {
            if (timeline == null)
            {
                return;
            }

            ScrollViewer trackWithLabelViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            var time = TimeLineConstant.ConvertTimeToUIWidth(timelineVM.Zoom, viewTime);
            var offset = trackWithLabelViewer.ContentHorizontalOffset;
            var viewWidth = trackWithLabelViewer.ViewportWidth;
            // The casts to int below drop any fractional pixel.
            var mindPoint = offset + viewWidth / 2;
            var widthBefore = time - mindPoint;

            if (widthBefore >= 0)
            {
                ScrollTimelineHorizontal((int)(offset + viewWidth + widthBefore));
            }
            else
            {
                ScrollTimelineHorizontal((int)(offset + widthBefore));
            }
        }

        /// <summary>
        /// Scrolls the content so viewTime sits at the left edge; the time bar follows only through
        /// the ScrollChanged handler.
        /// </summary>
        internal void ScrollKeepHorizontalOffsetView(long viewTime)
        {
            if (timeline == null)
            {
                return;
            }
            ScrollViewer trackWithLabelViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            var time = TimeLineConstant.ConvertTimeToUIWidth(timelineVM.Zoom, viewTime);
            trackWithLabelViewer.ScrollToHorizontalOffset(time);
        }

        /// <summary>
        /// Scrolls as little as needed: a position inside the viewport does nothing, one to the
        /// left becomes the left edge, and one to the right becomes the right edge. The content and
        /// the time bar are scrolled to the same offset.
        /// </summary>
        internal void ScrollTimelineHorizontal(double positionX)
        {
            ScrollViewer trackWithLabelViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            ScrollViewer contentTimeBarContainer = timeline.FindName("TimeBarContainer") as ScrollViewer;
            if (trackWithLabelViewer == null || contentTimeBarContainer == null)
            {
                return;
            }
            if (positionX >= trackWithLabelViewer.HorizontalOffset && (positionX <= trackWithLabelViewer.HorizontalOffset + trackWithLabelViewer.ViewportWidth))
            {
                return;
            }
            if (positionX < trackWithLabelViewer.HorizontalOffset)
            {
                trackWithLabelViewer.ScrollToHorizontalOffset(positionX);
                contentTimeBarContainer.ScrollToHorizontalOffset(positionX);
            }
            else
            {
                // Example: with a viewport width of 800, a target at 2000 scrolls to 1200 so the
                // target lands on the right edge.
                var offset = positionX - trackWithLabelViewer.ViewportWidth;
                trackWithLabelViewer.ScrollToHorizontalOffset(offset);
                contentTimeBarContainer.ScrollToHorizontalOffset(offset);
            }
        }
        /// <summary>
        /// Scrolls the content only; the time bar follows through TrackContentViewerScrollChanged
        /// while it is attached.
        /// </summary>
        internal void ScrollTimeline_ContentTrackScrollViewerHorizontal(double positionX)
        {
            ScrollViewer trackWithLabelViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (trackWithLabelViewer == null)
            {
                return;
            }
            trackWithLabelViewer.ScrollToHorizontalOffset(positionX);
        }

        /// <summary>
        /// Vertical version of the minimal scroll, applied to the content viewer only: a position
        /// above the viewport becomes the top edge and one below becomes the bottom edge.
        /// </summary>
        internal void ScrollTimelineVertical(double positionY)
        {
            ScrollViewer trackWithLabelViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (trackWithLabelViewer == null)
            {
                return;
            }
            if (positionY >= trackWithLabelViewer.VerticalOffset && (positionY <= trackWithLabelViewer.VerticalOffset + trackWithLabelViewer.ViewportHeight))
            {
                return;
            }
            if (positionY < trackWithLabelViewer.VerticalOffset)
            {
                trackWithLabelViewer.ScrollToVerticalOffset(positionY);
            }
            else
            {
                var offset = positionY - trackWithLabelViewer.ViewportHeight;
                trackWithLabelViewer.ScrollToVerticalOffset(offset);
            }
        }

        /// <summary>
        /// Scrolls the tracks one line down, or one line up in the next method, as a scroll bar
        /// arrow would.
        /// </summary>
        internal void ScrollTimelineVerticalDown()
        {
            ScrollViewer trackWithLabelViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (trackWithLabelViewer == null)
            {
                return;
            }
            trackWithLabelViewer.LineDown();
        }

        internal void ScrollTimelineVerticalUp()
        {
            ScrollViewer trackWithLabelViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (trackWithLabelViewer == null)
            {
                return;
            }
            trackWithLabelViewer.LineUp();
        }

        /// <summary>
        /// Re-centres only when the current time's x lies outside the viewport range from offset to
        /// offset + width; the local viewWidth holds the right edge.
        /// </summary>
        internal void ScrollKeepTimeCursorVisible()
        {
            if (timeline == null)
            {
                return;
            }
            ScrollViewer trackWithLabelViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;

            var time = TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.CurrentTime);
            var offset = trackWithLabelViewer.ContentHorizontalOffset;
            var viewWidth = offset + trackWithLabelViewer.ViewportWidth;
            if (time < offset || time > viewWidth)
            {
                ScrollKeepHorizontalMiddle();
            }
        }

        /// <summary>
        /// During playback, keeps the cursor inside the viewport minus a 10% margin on each side.
        /// With width 1000 and offset 2000 the safe range is 2100 to 2900; a forward move to 2950
        /// scrolls to 2850, leaving the cursor 100 px from the left edge, and a backward move, seen
        /// through preCurrentTime, puts it 100 px from the right edge.
        /// </summary>
        internal void ScrollTimelineWhenPlaying()
        {
            if (timeline == null)
            {
                return;
            }
            ScrollViewer trackWithLabelViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;

            var time = TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.CurrentTime);
            var scrollOffset = 0.1 * trackWithLabelViewer.ViewportWidth;
            var leftSafeArea = trackWithLabelViewer.ContentHorizontalOffset + scrollOffset;
            var rightSafeArea = trackWithLabelViewer.ContentHorizontalOffset + trackWithLabelViewer.ViewportWidth - scrollOffset;
            if (time < leftSafeArea || time > rightSafeArea)
            {
                if (timelineVM.preCurrentTime <= this.timelineVM.CurrentTime)
                {
                    trackWithLabelViewer.ScrollToHorizontalOffset((int)(time - scrollOffset));
                }
                else
                {
                    trackWithLabelViewer.ScrollToHorizontalOffset((int)(time + scrollOffset - trackWithLabelViewer.ViewportWidth));
                }
            }
        }

        /// <summary>
        /// Width of the content tracks, the upper bound used by MoveTimeCursor.
        /// </summary>
        internal double GetTimelineContentWidth()
        {
            return (timeline.FindName("Timeline_ContentTracks") as FrameworkElement).ActualWidth;
        }

        /// <summary>
        /// The viewport getters return 0 when the content viewer cannot be found.
        /// </summary>
        internal double GetTimelineViewportStart()
        {
            var ctrTimeline_ContentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (ctrTimeline_ContentTrackScrollViewer != null)
            {
                return ctrTimeline_ContentTrackScrollViewer.ContentHorizontalOffset;
            }
            return 0;
        }

        /// <summary>
        /// Reads the time bar viewer cached by AttachUIEvent.
        /// </summary>
        internal double GetTimelineHorizontalOffset()
        {
            if (timeBarScrollViewer != null)
            {
                return timeBarScrollViewer.HorizontalOffset;
            }
            return 0;
        }

        internal double GetTimelineViewportWidth()
        {
            var ctrTimeline_ContentTrackScrollViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (ctrTimeline_ContentTrackScrollViewer != null)
            {
                return ctrTimeline_ContentTrackScrollViewer.ViewportWidth;
            }
            return 0;
        }

        /// <summary>
        /// Sets ForceCursor on the window's root visual so its Cursor overrides those of its
        /// children, then restarts the 0.5 s timer whose tick turns the override off and sets the
        /// arrow cursor.
        /// </summary>
        internal void ForceForbiddenCursor()
        {
            if (timeline != null)
            {
                PresentationSource src = PresentationSource.FromVisual(timeline);
                HwndSource source = (HwndSource)src;
                FrameworkElement root = source.RootVisual as FrameworkElement; 
                if (root != null)
                {
                    root.ForceCursor = true;
                }
                // Stopping before starting restarts the countdown, so the full half second counts
                // from the latest call.
                if (_cursorTimer.IsEnabled)
                {
                    _cursorTimer.Stop();
                }
                _cursorTimer.Start();
            }
        }

        /// <summary>
        /// The comparisons are strict, so rectangles that only share an edge count as overlapping:
        /// rect1.Right equal to rect2.Left returns true.
        /// </summary>
        private static bool IsRectOverlay(Rect rect1, Rect rect2)
        {
            return !(rect1.Right < rect2.Left || rect1.Left > rect2.Right || rect1.Bottom < rect2.Top || rect1.Top > rect2.Bottom);
        }

        /// <summary>
        /// Stops itself first, so each ForceForbiddenCursor call yields exactly one tick.
        /// </summary>
        private void _cursorTimer_Tick(object sender, EventArgs e)
        {
            _cursorTimer.Stop();
            if (timeline != null)
            {
                PresentationSource src = PresentationSource.FromVisual(timeline);
                HwndSource source = (HwndSource)src;
                FrameworkElement root = source.RootVisual as FrameworkElement;
                if (root != null)
                {
                    root.ForceCursor = false;
                    root.Cursor = Cursors.Arrow;
                }
            }
        }

        /// <summary>
        /// Gives the timeline keyboard focus.
        /// </summary>
        internal void FocusTimeline()
        {
            if (timeline != null)
            {
                Keyboard.Focus(this.timeline);
            }
        }
        #endregion

        #region IEventHelper Members

        /// <summary>
        /// Cached by AttachUIEvent from "TimeBarContainer"; InitAddItemGrid,
        /// GetTimelineHorizontalOffset, GetOffSet and OnDragOver read it.
        /// </summary>
        private ScrollViewer timeBarScrollViewer;

        private Grid timeTickGrid;

        /// <summary>
        /// Caches the named parts, sets the initial zoom when ZoomBarValue is -1, subscribes the
        /// scroll, size, cursor and tick grid handlers, and finishes with UpdateZoomBar. Calling it
        /// twice without DetachUIEvent between adds each handler a second time.
        /// </summary>
        public void AttachUIEvent(FrameworkElement element)
        {
            if (element == null)
            {
                return;
            }
            UIElement ctrlTimeCursor = element.FindName("TimeCursor") as UIElement;
            this.timeBarScrollViewer = element.FindName("TimeBarContainer") as ScrollViewer;
            trackContentViewer = element.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            FrameworkElement cursorMarker = element.FindName("CursorMarker") as FrameworkElement;
            this.timeTickGrid = element.FindName("TimeTickGrid") as Grid;
            this.visualItemContentRoot = element.FindName("TimeBarContentContainer") as Grid;
            // Every attach resets the scrollbar width used by the zoom ratios to 0.
            this.trackContentViewerVerticalScrollBarWidth = 0;

            // With ZoomBarValue at -1, MinZoom is log2 of the viewer width over the scroll viewer
            // time multiplied by ONE_FRAME_WIDTH, and InitZoomRatio is then called.
            if (timelineVM.ZoomBarValue == -1)
            {
                var ratio = (trackContentViewer.ActualWidth - this.trackContentViewerVerticalScrollBarWidth) / (TimeLineConstant.GetScrollViewerTime(timelineVM.DurationWithInvisilbleItems, FrameRate) * TimeLineConstant.ONE_FRAME_WIDTH);
                this.timelineVM.MinZoom = Math.Log(ratio, 2);
                this.timelineVM.InitZoomRatio();
            }

            // The tick grid handlers are only attached when CursorMarker also exists, since they
            // only show or hide it.
            trackContentViewer.SizeChanged += new SizeChangedEventHandler(trackContentViewer_SizeChanged);

            if (trackContentViewer != null)
            {
                timelineVM.IsInsertLineVisible = false;
            }
            trackContentViewer.ScrollChanged += new ScrollChangedEventHandler(TrackContentViewerScrollChanged);

            if (ctrlTimeCursor != null)
            {
                ctrlTimeCursor.MouseMove += new MouseEventHandler(TimeCursorMouseMove);
                ctrlTimeCursor.MouseLeftButtonDown += new MouseButtonEventHandler(timeCursor_MouseLeftButtonDown);
                ctrlTimeCursor.MouseLeftButtonUp += new MouseButtonEventHandler(timeCursor_MouseLeftButtonUp);
            }
            if (timeBarScrollViewer != null)
            {
                timeBarScrollViewer.PreviewMouseMove += timeBarScrollViewer_PreviewMouseMove;
            }


            if (cursorMarker != null)
            {
                if (timeTickGrid != null)
                {
                    timeTickGrid.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(TimeTickGridPreviewMouseLeftButtonDown);
                    timeTickGrid.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(TimeTickGridPreviewMouseLeftButtonUp);
                    timeTickGrid.PreviewMouseMove += new MouseEventHandler(TimeTickGridPreviewMouseMove);
                }
            }
            // Runs last, once trackContentViewer is cached.
            UpdateZoomBar();
        }


        /// <summary>
        /// While the zoom slider thumb is dragged, isSlidingZoom is true; at the start,
        /// isKeepTimeCursorMiddle records whether the time cursor was visible.
        /// </summary>
        private void zoomSliderThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            if (timelineVM != null)
            {
                timelineVM.isSlidingZoom = true;
                timelineVM.isKeepTimeCursorMiddle = timelineVM.DetectTimeCursorVisible();
            }
        }

        private void zoomSliderThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (timelineVM != null)
            {
                timelineVM.isSlidingZoom = false;
            }
        }

        /// <summary>
        /// Looks the parts up by name again, except the content viewer, which is unsubscribed
        /// through the cached field.
        /// </summary>
        public void DetachUIEvent(FrameworkElement element)
        {
            if (element == null)
            {
                return;
            }
            UIElement ctrlTimeCursor = element.FindName("TimeCursor") as UIElement;
            var ctrlTimeline_ContentTracks = element.FindName("Timeline_ContentTracks");
            var ctrTimeBarContainer = element.FindName("TimeBarContainer") as ScrollViewer;
            FrameworkElement cursorMarker = element.FindName("CursorMarker") as FrameworkElement;
            var ctrTimeTickGrid = element.FindName("TimeTickGrid") as Grid;

            if (ctrlTimeCursor != null)
            {
                ctrlTimeCursor.MouseMove -= TimeCursorMouseMove;
                ctrlTimeCursor.MouseLeftButtonDown -= timeCursor_MouseLeftButtonDown;
                ctrlTimeCursor.MouseLeftButtonUp -= timeCursor_MouseLeftButtonUp;
            }
            if (trackContentViewer != null)
            {
                trackContentViewer.ScrollChanged -= TrackContentViewerScrollChanged;
                trackContentViewer.SizeChanged -= trackContentViewer_SizeChanged;
            }
            if (ctrTimeBarContainer != null)
            {

                ctrTimeBarContainer.PreviewMouseMove -= timeBarScrollViewer_PreviewMouseMove;
            }

            if (cursorMarker != null)
            {
                if (ctrTimeTickGrid != null)
                {
                    ctrTimeTickGrid.PreviewMouseLeftButtonDown -= TimeTickGridPreviewMouseLeftButtonDown;
                    ctrTimeTickGrid.PreviewMouseLeftButtonUp -= TimeTickGridPreviewMouseLeftButtonUp;
                    ctrTimeTickGrid.PreviewMouseMove -= TimeTickGridPreviewMouseMove;
                }
            }
        }

        #endregion

        #region drag&drop

        /// <summary>
        /// Drags from Windows Explorer are ignored; when the drop is not allowed the effect shows
        /// as Link.
        /// </summary>
        public void OnCancelDragLeave(System.Windows.DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e)) return;
            if (!_isAllowDrop)
            {
                e.Effects = DragDropEffects.Link;
                _effects = e.Effects;
            }
        }

        /// <summary>
        /// Only data carrying a MoveItem counts as a valid drop. For such data it resets
        /// _isAllowDrop, records the rounded entry x and shows the dragging shadow.
        /// </summary>
        public void OnDragEnter(object sender, System.Windows.DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e)) return;
            // Null data returns early and leaves _isValidDropObjects as it was from the previous
            // drag.
            if (e.Data == null) return;
            if (!e.Data.GetDataPresent(typeof(MoveItem)))
            {
                _isValidDropObjects = false;
            }
            else
            {
                _isValidDropObjects = true;
                _isAllowDrop = true;
                // The entry x is measured against visualItemContentRoot and rounded at the current
                // zoom.
                double position = e.GetPosition(visualItemContentRoot).X; 

                position = TimeLineConstant.GetRoundUIWidthFromUIWidth(this.timelineVM.Zoom, position);
                _adjustOffset = position;
                _orginalOffset = _adjustOffset;
                _effects = DragDropEffects.All;

                if (e.Data.GetDataPresent(typeof(MoveItem)))
                {
                    _dragStatus = DragStatus.Move;
                    if (_dragStatus == DragStatus.Move)
                    {
                        this.timelineVM.IsShowDraggingShadow = true;
                    }
                }
            }
        }

        /// <summary>
        /// Resets per-drag state; _dragStatus and _isAllowDrop are not reset here and keep their
        /// last values.
        /// </summary>
        private void ClearDragResources()
        {
            _moveItem = null;
            _dropData = null;
            timelineVM.IsInsertLineVisible = false;
            _adjustOffset = 0;
        }

        /// <summary>
        /// Leaving the timeline hides the dragging shadow; as on cancel, a disallowed drop shows
        /// the Link effect.
        /// </summary>
        public void OnDragLeave(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e)) return;
            if (!_isAllowDrop)
            {
                e.Effects = DragDropEffects.Link;
                _effects = e.Effects;
            }
            timelineVM.IsShowDraggingShadow = false;
        }

        /// <summary>
        /// Previews a move on each drag-over: computes the frame offset, snaps the block to the
        /// current time when close, checks for overlap with unselected items, moves the shadow
        /// copies, places the marker at the new start and seeks there.
        /// </summary>
        public void OnDragOver(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e)) return;

            // Invalid data shows the Link effect and marks the event handled, so nothing beneath
            // handles it.
            if (!_isValidDropObjects)
            {
                e.Effects = DragDropEffects.Link;
                e.Handled = true;
                return;
            }
            if (e.Data.GetDataPresent(typeof(MoveItem)))
            {
                _dragStatus = DragStatus.Move;
            }
            _effects = DragDropEffects.All;

            // _isAllowDrop starts false on each call and becomes true only once the target range
            // is found free.
            if (_dragStatus != DragStatus.None && _dragStatus == DragStatus.Move)
            {
                _isAllowDrop = false;
                _moveItem = e.Data.GetData(typeof(MoveItem)) as MoveItem;
                if (_moveItem != null)
                {
                    // Offset in frames from GetOffSet, already clamped to the track bounds and
                    // snapped to neighbouring items.
                    var offset = GetOffSet(e);
                    var start = _moveItem.LeftItem.StartTimeFrame + offset;
                    var end = _moveItem.RightItem.EndTimeFrame + offset;
                    // The duration runs from the leftmost selected start to the rightmost selected
                    // end, so gaps inside the selection are part of the block.
                    long duration = _moveItem.RightItem.EndTimeFrame - _moveItem.LeftItem.StartTimeFrame;
                    // When the block's start is within 10 px of the current time, the start snaps
                    // to CurrentTime, but only if that placement overlaps no unselected item.
                    if (Math.Abs(TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, start) - TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.CurrentTime)) <= 10)
                    {
                       // True when no unselected item overlaps the range from CurrentTime to
                       // CurrentTime + duration: with CurrentTime 100, duration 30 and an item at
                       // 120–150, the item overlaps and no snap happens.
                       bool snapped =  this.timelineVM.CurrentEditTrack.Items.ToList().Where(item =>
                        (!this.timelineVM.CurrentEditTrack.SelectItems.Contains(item)) &&
                        ((item.StartTimeFrame <=this.timelineVM.CurrentTime && item.EndTimeFrame >this.timelineVM.CurrentTime) ||
                        (item.StartTimeFrame <this.timelineVM.CurrentTime + duration && item.EndTimeFrame >this.timelineVM.CurrentTime))).ToList().IsNullOrEmpty();
                       
                        this.timelineVM.IsSnapped = snapped;
                        if(snapped)
                        {
                            start = this.timelineVM.CurrentTime;
                            offset = start - _moveItem.LeftItem.StartTimeFrame;
                            this.timelineVM.IsSnapped = true;
                        }
                    }
                    else if (Math.Abs(TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, end) - TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.CurrentTime)) <= 10)
                    {
                        // Same check for the block's end: when the end is within 10 px of
                        // CurrentTime, it snaps there if the range from CurrentTime - duration to
                        // CurrentTime is free, and start and offset follow from it.
                        bool snapped = this.timelineVM.CurrentEditTrack.Items.ToList().Where(item =>
                        (!this.timelineVM.CurrentEditTrack.SelectItems.Contains(item)) &&
                        ((item.StartTimeFrame <= this.timelineVM.CurrentTime - duration && item.EndTimeFrame > this.timelineVM.CurrentTime - duration) ||
                        (item.StartTimeFrame < this.timelineVM.CurrentTime && item.EndTimeFrame > this.timelineVM.CurrentTime - duration))).ToList().IsNullOrEmpty();

                        this.timelineVM.IsSnapped = snapped;
                        if (snapped)
                        {
                            end = this.timelineVM.CurrentTime;
                            start = end - duration;
                            offset = start - _moveItem.LeftItem.StartTimeFrame;
                            this.timelineVM.IsSnapped = true;
                        }
                    }
                    else
                    {
                        // Farther than 10 px from both ends means no snap.
                        this.timelineVM.IsSnapped = false;
                    }
                    
                    // The drop is allowed only when no unselected item overlaps start to start +
                    // duration. With start 200 and duration 50, an item at 240–260 blocks it,
                    // while one at 250–300 only touches the end and is allowed.
                    if (this.timelineVM.CurrentEditTrack.Items.ToList().Where(item =>
                        (!this.timelineVM.CurrentEditTrack.SelectItems.Contains(item)) 
                        &&
                        ((item.StartTimeFrame <= start && item.EndTimeFrame > start) ||
                        (item.StartTimeFrame < start + duration && item.EndTimeFrame > start))).ToList().IsNullOrEmpty())
                    {

                       
                        // DragItems are paired by index with SelectItems, and each shadow takes
                        // its selected item's times shifted by the offset converted with
                        // FrameCountToDuration; ElementAt throws if DragItems has more entries
                        // than SelectItems.
                        int i = 0;
                        foreach (var item in this.timelineVM.CurrentEditTrack.DragItems)
                        {
                            // StartTime and EndTime are written between IsInit = true and IsInit =
                            // false, and a SubtitleItem's TranslateItem is given the same flag
                            // around them.
                            item.IsInit = true;
                            
                            if(item is SubtitleItem)
                            {
                                (item as SubtitleItem).TranslateItem.IsInit = true;
                            }
                            item.StartTime = this.timelineVM.CurrentEditTrack.SelectItems.ElementAt(i).StartTime + RefTime.FrameCountToDuration(offset, this.timelineVM.FrameRate);
                            item.EndTime = this.timelineVM.CurrentEditTrack.SelectItems.ElementAt(i).EndTime + RefTime.FrameCountToDuration(offset, this.timelineVM.FrameRate);
                            item.IsInit = false;

                            if (item is SubtitleItem)
                            {
                                (item as SubtitleItem).TranslateItem.IsInit = false;
                            }
                            ++i;
                            this.timelineVM.IsShowDraggingShadow = true;
                        }

                        _isAllowDrop = true;
                    }
                    else
                    {
                        // An overlapping target hides the shadow and forbids the drop.
                        this.timelineVM.IsShowDraggingShadow = false;
                        _isAllowDrop = false;
                    }

                    // Places the marker at the block's new start: the start is converted to a
                    // TimelineGrid x and moved into time bar viewport coordinates by subtracting
                    // (positionX - offsetX), the inverse of the time bar handler.
                    var offsetX = Mouse.GetPosition(this.timeBarScrollViewer).X;

                    var pTimeline = timeline.FindName("TimelineGrid") as Grid;
                    if (pTimeline == null)
                    {
                        return;
                    }
                    var pPointerLine = timeline.FindName("CursorMarker") as FrameworkElement;
                    if (pPointerLine == null)
                    {
                        return;
                    }
                    pPointerLine.Visibility = Visibility.Visible;
                    var positionX = Mouse.GetPosition(pTimeline).X;
                    var actualOffset = TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, start);
                    var thickness = new Thickness(actualOffset - (positionX - offsetX), 0, 0, 0);
                    pPointerLine.Margin = thickness;

                    // Seeks to the block's new start so the preview shows that frame.
                    this.timelineVM.Seek(start, true);
                }
            }

            // Marks the event handled on the valid path even when no MoveItem could be read.
            e.Handled = true;
        }

        /// <summary>
        /// Returns the frame offset of the drag, clamped so the block stays inside the track and
        /// snapped to a neighbouring item's edge within 10 px.
        /// </summary>
        private long GetOffSet(System.Windows.DragEventArgs e)
        {
            // If the time bar has scrolled away from HorizontalOffset, the content viewer is
            // brought to the same offset and the difference is added to the pointer x.
            double offsetX = e.GetPosition(this.visualItemContentRoot).X;
            var horizontalOffset = timeBarScrollViewer.HorizontalOffset;
            if (horizontalOffset != HorizontalOffset)
            {
                ScrollTimeline_ContentTrackScrollViewerHorizontal(horizontalOffset);
            }
            offsetX += horizontalOffset - this.HorizontalOffset;
           
            offsetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(this.timelineVM.Zoom, offsetX);
            // Subtracts the item's OriginalPoint from the rounded x and converts the result to
            // frames.
            long offset = TimeLineConstant.ConvertUIWidthToTime(this.timelineVM.Zoom, offsetX - _moveItem.OriginalPoint);
            // The left item cannot go before frame 0 and the right item cannot go past Duration in
            // frames: with a left start of 50, a right end of 900 and 1000 frames, the offset
            // stays between -50 and 100.
            var leftLimitation = 0 - _moveItem.LeftItem.StartTimeFrame;
            var rightLimitation = RefTime.DurationToFrameCount(this.timelineVM.Duration, this.timelineVM.FrameRate) - _moveItem.RightItem.EndTimeFrame;
            if (offset < leftLimitation)
            {
                offset = leftLimitation;
            }
            if (offset > rightLimitation)
            {
                offset = rightLimitation;
            }
            // Moving left: takes the last item, in Items order, that ends at or before the new
            // start (0 if none). If the remaining gap is at most 10 px at the current zoom and the
            // start is above 0, the start snaps to that end; a neighbour ending at 40 with a new
            // start of 44 moves the start to 40.
            if (offset < 0)
            {
                var temp = this.timelineVM.CurrentEditTrack.Items.LastOrDefault(item=>item.EndTimeFrame <= _moveItem.LeftItem.StartTimeFrame + offset );
                long end = 0;
                if (temp != null)
                {
                    
                    end = temp.EndTimeFrame;
                }
                if (_moveItem.LeftItem.StartTimeFrame + offset > 0 &&
                    TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, _moveItem.LeftItem.StartTimeFrame + offset - end) <= 10)
                {
                    offset = end - _moveItem.LeftItem.StartTimeFrame;
                }
            }
            else if (offset > 0)
            {
                // Moving right: takes the first item that starts at or after the new end,
                // defaulting to the total frame count, and snaps the end onto it when the gap is
                // at most 10 px and the end is still before the total.
                var temp = this.timelineVM.CurrentEditTrack.Items.FirstOrDefault(item => item.StartTimeFrame >= _moveItem.RightItem.EndTimeFrame + offset);
                long start = RefTime.DurationToFrameCount(this.timelineVM.Duration, this.timelineVM.FrameRate);
                if (temp != null)
                {
                    
                    start = temp.StartTimeFrame;
                }

                if (_moveItem.RightItem.EndTimeFrame + offset < RefTime.DurationToFrameCount(this.timelineVM.Duration, this.timelineVM.FrameRate) &&
                    TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, start - (_moveItem.RightItem.EndTimeFrame + offset)) <= 10)
                {
                    offset = start - _moveItem.RightItem.EndTimeFrame;
                }
            }
            return offset;
        }
        /// <summary>
        /// Refuses the drop and clears state when no move is in progress, the last drag-over
        /// disallowed it, or the shadow is hidden. Otherwise it recomputes the offset from the
        /// final pointer position, moves the items and seeks the media player to the current time.
        /// </summary>
        public void OnDrop(object sender, System.Windows.DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e)) return;
            //close lines
            timelineVM.IsInsertLineVisible = false;
            if ((_dragStatus == DragStatus.None || !_isAllowDrop || !timelineVM.IsShowDraggingShadow))
            {
                ClearDragResources();
                return;
            }

            if (_dragStatus == DragStatus.Move)
            {
                _moveItem = e.Data.GetData(typeof(MoveItem)) as MoveItem;
                var offset = this.GetOffSet(e);
                
                   this.MoveItems(offset);
                    // CurrentTime is a frame count; FrameCountToDuration turns it into ticks for
                    // TimeSpan.FromTicks.
                    var time = System.TimeSpan.FromTicks(RefTime.FrameCountToDuration(this.timelineVM.CurrentTime, this.timelineVM.FrameRate));
                    this.timelineVM.PlaybackController.MediaPlayer.Seek(time);
                // MoveItems reads IsSnapped, so it is cleared only after the move.
                this.timelineVM.IsSnapped = false;
            }
            else
            {
                // Any other drag status hides the shadow and keeps the data in _dropData.
                this.timelineVM.IsShowDraggingShadow = false;
                _dropData = e.Data;
            }
           
        }

        /// <summary>
        /// Moves the dragged selection by a frame offset: pauses playback, removes the selected
        /// items, finds where they go, reinserts them with shifted times clamped to their
        /// neighbours, renumbers Position on the whole track and records one undo operation.
        /// </summary>
        private void MoveItems(long offset)
        {
            
            // A snapped drop recomputes the offset so the block's start lands exactly on
            // CurrentTime when the start is within 10 px, and otherwise so its end lands there.
            if (this.timelineVM.IsSnapped)
            {
                if (Math.Abs(TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, _moveItem.LeftItem.StartTimeFrame + offset) - TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.CurrentTime)) <= 10)
                {
                    offset = this.timelineVM.CurrentTime - _moveItem.LeftItem.StartTimeFrame;
                }
                else
                {
                    long duration = _moveItem.RightItem.EndTimeFrame - _moveItem.LeftItem.StartTimeFrame;
                    offset = this.timelineVM.CurrentTime - duration - _moveItem.LeftItem.StartTimeFrame;
                   
                }
            }
            // A zero offset moves nothing and only clears the drag state.
            if (_dragStatus == DragStatus.Move && offset != 0)
            {
                if(this.timelineVM.PlaybackController.MediaPlayerState == MediaPlayerState.Play)
                {
                    this.timelineVM.PlaybackController.Pause();
                }
                var start = _moveItem.LeftItem.StartTimeFrame + offset;
                long duration = _moveItem.RightItem.EndTimeFrame - _moveItem.LeftItem.StartTimeFrame;
                var position = (long)0;

              

                // Removing first lets the position scan below see only the items that stay, and
                // calls ItemDeleted for each removed item.
                foreach (var item in _moveItem.SelectItems)
                {
                    this.timelineVM.CurrentEditTrack.Items.Remove(item);
                    this.timelineVM.CurrentEditTrack.ItemDeleted(item);
                }

                // Counts the items before the insertion point. Moving right, it stops at the first
                // item starting after the new start; moving left, at the first item ending after
                // the new end. With A at 0–10, B at 30–40 and a left move to 12–22, A is counted
                // and B stops the scan, so the block goes between them.
                foreach (var item in this.timelineVM.CurrentEditTrack.Items)
                {
                    if (offset > 0 && !_moveItem.SelectItems.Contains(item) && item.StartTimeFrame > start)
                        break;
                    if (offset < 0 && !_moveItem.SelectItems.Contains(item) && item.EndTimeFrame > start + duration)
                        break;
                    ++position;
                }
                     
                // One operation gathers every changed item so a single undo reverts the whole
                // move.
                var operation = new UndoRedoOperation();

                // Reinserting in start order with position++ after each item keeps the track
                // ordered.
                var items = _moveItem.SelectItems.OrderBy(item => item.StartTime);
                if (!items.IsNullOrEmpty())
                {
                    // The track of the earliest selected item is used for all inserts and for the
                    // renumbering.
                    var track = items.ElementAt(0).Track;
                    foreach (var visualItem in items)
                    {
                        {
                            // StartAction must come before any edit so that EndAction below can
                            // report whether the item changed; StartTime is assigned with
                            // IsUpdateTimeSpan false and EndTime with it true.
                            visualItem.StartAction(UndoType.PropertyChanged);
                            visualItem.IsUpdateTimeSpan = false;
                            // leftLimit is the previous item's end (0 at the first slot) and
                            // rightLimit the next item's start (Duration at the last slot). The
                            // shifted start is raised to leftLimit and the end lowered to
                            // rightLimit, so a clamped item shrinks instead of moving: a previous
                            // item ending at 100 and a shifted start of 98 give a start of 100.
                            long leftLimit = 0;
                            if (position > 0)
                            {
                                leftLimit = track.Items[(int)position - 1].EndTime;
                            }
                            long rightLimit = this.timelineVM.Duration;
                            if (position < track.Items.Count)
                            {
                                rightLimit = track.Items[(int)position].StartTime;
                            }
                            
                            if (visualItem.StartTime + RefTime.FrameCountToDuration(offset, this.timelineVM.FrameRate) < leftLimit)
                            {
                                visualItem.StartTime = leftLimit;
                            }
                            else
                            {
                                visualItem.StartTime += RefTime.FrameCountToDuration(offset, this.timelineVM.FrameRate);
                            }
                            visualItem.IsUpdateTimeSpan = true;
                            if (visualItem.EndTime + RefTime.FrameCountToDuration(offset, this.timelineVM.FrameRate) > rightLimit)
                            {
                                visualItem.EndTime = rightLimit;
                            }
                            else
                            {
                                visualItem.EndTime += RefTime.FrameCountToDuration(offset, this.timelineVM.FrameRate);
                            }
                            // Inserts first, then calls BeforeItemAdded, ChangeEffectItemPosition
                            // and AfterItemAdded in that order.
                            track.Items.Insert((int)position, visualItem);
                            this.timelineVM.CurrentEditTrack.BeforeItemAdded(visualItem);
                            this.timelineVM.PlaybackController.ChangeEffectItemPosition(visualItem);

                            this.timelineVM.CurrentEditTrack.AfterItemAdded(visualItem);

                            position++;
                        }
                    }

                    // Renumbers Position from 1 along the whole track, so the third item gets 3.
                    // Items that did not move get StartAction here so every item has an open
                    // action before EndAction, and only items whose EndAction returns true join
                    // the undo operation.
                    position = 0;

                    foreach (var item in track.Items)
                    {
                        if (!items.Contains(item))
                        {
                            item.StartAction(UndoType.PropertyChanged);
                        }
                        position++;
                        item.Position = position;
                        if (item.EndAction(false))
                        {
                            operation.Items.Add(item);
                        }
                    }
                    _moveItem = null;

                    // History is written only when at least one item changed.
                    if (operation.Items.Count > 0)
                    {
                        VideoEditHistory.AddHistory(operation);
                    }
                }
            }
            // Drag state is cleared after every call, including one with a zero offset.
            ClearDragResources();
        }
  
        #endregion drag&drop

    }
}
