/*
 * Turns mouse, scroll, resize and drag-and-drop events on a subtitle timeline into changes on a
 * TimelineViewModel: it moves the time cursor, keeps the time bar and the track area scrolled
 * together, derives the minimum zoom from the viewport width, and moves subtitle items along the
 * track. AttachUIEvent finds the named parts in the timeline XAML, caches some of them in fields
 * and subscribes the handlers, and DetachUIEvent unsubscribes them. Most other methods look up the
 * named elements again on each call and return quietly when one is missing. Pixel and time values
 * are converted through TimeLineConstant at the view model's current Zoom. A drag runs
 * OnDragEnter, then repeated OnDragOver calls, then OnDrop, and these share the _moveItem,
 * _isAllowDrop and _dragStatus fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Threading;
using DorleRex.Subtitle.ViewModels;
using DorleRex.Helper;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
namespace DorleRex.Subtitle.Helper
{
    /// <summary>
    /// Implements both the UI event wiring of IEventHelper and the track drag-and-drop of
    /// IDragDropHandler for a single timeline element, which is passed in the constructor.
    /// </summary>
    public class TimelineEventHelper : IEventHelper, IDragDropHandler
    {
		private readonly TimelineViewModel timelineVM;
        /// <summary>
        /// Tick interval in milliseconds for the timer that follows the mouse while the time cursor
        /// is dragged; SelectTimerInterval sets this value in both of its branches.
        /// </summary>
        internal const int SHORT_DRAG_TIME = 2;
        internal const int LONG_DRAG_TIME = 2;
        internal const int SHORT_TRACK_TIME = 5;
		#region private field
        private FrameworkElement timeline;
        private FrameworkElement subtitleItemContentRoot;
        private ScrollViewer trackContentViewer;
        /// <summary>
        /// Subtracted from the viewer width in the minimum-zoom formulas; AttachUIEvent sets it to
        /// 0.
        /// </summary>
        private double trackContentViewerVerticalScrollBarWidth;
        private DispatcherTimer timeCursorTimer;
        /// <summary>
        /// Horizontal distance in pixels between the mouse-down point and the cursor's own
        /// position, so the cursor keeps the same grab point while it is dragged.
        /// </summary>
        private double mouseDownDelta;
        private ScrollViewer timeBarScrollViewer;
        private Grid timeTickGrid;
        #endregion

		public TimelineEventHelper(FrameworkElement timelineUI, TimelineViewModel timelineViewModel)
		{
			timeline = timelineUI;
			timelineVM = timelineViewModel;
			// This half-second timer ends the forced cursor that ForceForbiddenCursor turns on; it
			// must exist before ForceForbiddenCursor is called.
			_cursorTimer = new DispatcherTimer();
			_cursorTimer.Interval = TimeSpan.FromSeconds(0.5);
			_cursorTimer.Tick += _cursorTimer_Tick;
		}

		/// <summary>
		/// Time bar horizontal offset that GetOffSet compares against the live one; this class
		/// never assigns it, so a caller must keep it current.
		/// </summary>
		public double HorizontalOffset { get; set; }

		#region event helper
        #region  event handle
		private void timeCursor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Releases the capture taken on mouse down and stops the follow timer, so the cursor
			// stops tracking the mouse.
			Mouse.Capture(null);
			if (timeCursorTimer != null)
			{
				timeCursorTimer.Stop();
			}
			e.Handled = true;
		}

		private void timeCursor_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			Grid timeTickGrid = this.timeline.FindName("TimeTickGrid") as Grid;
			if (timeTickGrid == null)
			{
				return;
			}
			// For example, with the cursor drawn at 300 px and a click at 304 px, the delta is 4,
			// and a later mouse X of 404 puts the cursor at 400.
			mouseDownDelta = Mouse.GetPosition(timeTickGrid).X - TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.CurrentTime);
			// Capturing the mouse keeps events coming to the cursor when the pointer leaves it;
			// the tick handler refuses to move the cursor without this capture.
			Mouse.Capture(sender as IInputElement);
			// The timer is created once, on the first drag, and is reused after that.
			if (timeCursorTimer == null)
			{
				timeCursorTimer = new DispatcherTimer();
				timeCursorTimer.Interval = TimeSpan.FromMilliseconds(SHORT_DRAG_TIME);
				timeCursorTimer.Tick += timeCursorTimer_Tick;
			}
			timeCursorTimer.Start();
			e.Handled = true;
		}

		private void timeCursorTimer_Tick(object sender, EventArgs e)
		{
			// Mouse-up can be missed, for example when it happens outside the window, so each tick
			// checks the button state and ends the drag by itself.
			if (Mouse.LeftButton != MouseButtonState.Pressed)
			{
				Mouse.Capture(null);
				if (timeCursorTimer != null)
				{
					timeCursorTimer.Stop();
				}
				return;
			}
			Grid timeTickGrid = this.timeline.FindName("TimeTickGrid") as Grid;
			UIElement timeCursor = this.timeline.FindName("TimeCursor") as UIElement;
			if (timeTickGrid == null || timeCursor == null)
			{
				return;
			}
			if (timeCursor.IsMouseCaptured == false)
			{
				return;
			}
			// Subtracting the stored delta keeps the point that was grabbed under the pointer
			// instead of jumping the cursor's origin to the mouse.
			double targetPositionX = Mouse.GetPosition(timeTickGrid).X - mouseDownDelta;
			MoveTimeCursor(targetPositionX);
			SelectTimerInterval(timeCursorTimer);
		}

		/// <summary>
		/// Moves the hover marker to the mouse X inside the track viewer through its left margin;
		/// positions outside the viewport, or past the point where the marker would overflow the
		/// right edge, leave the marker where it was.
		/// </summary>
		private void timelineTracks_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			ScrollViewer contentViewer = this.timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
			FrameworkElement timeCursor = this.timeline.FindName("CursorMarker") as FrameworkElement;
			if (contentViewer == null || timeCursor == null)
			{
				return;
			}
			double viewPortWidth = contentViewer.ViewportWidth;
			double viewPortHeight = contentViewer.ViewportHeight;
			double requiredPositionX = e.GetPosition(contentViewer).X;
			// X comes from the event and Y from the global Mouse; both are measured relative to
			// the same viewer.
			double requiredPositionY = Mouse.GetPosition(contentViewer).Y;

			if (requiredPositionX < 0 || requiredPositionX > viewPortWidth - timeCursor.ActualWidth || requiredPositionY < 0 || requiredPositionY > viewPortHeight)
			{
				return;
			}
			Thickness margin = new Thickness(requiredPositionX, 0, 0, 0);
			timeCursor.Margin = margin;
			timeCursor.Visibility = Visibility.Visible;
			return;
		}

		/// <summary>
		/// Same hover-marker placement as the track handler, applied to the time bar viewer that
		/// raised the event.
		/// </summary>
		private void timeBarScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			ScrollViewer contentViewer = (ScrollViewer)sender;
			FrameworkElement timeCursor = this.timeline.FindName("CursorMarker") as FrameworkElement;
			if (timeCursor == null)
			{
				return;
			}
			double viewPortWidth = contentViewer.ViewportWidth;
			double viewPortHeight = contentViewer.ViewportHeight;
			double requiredPositionX = e.GetPosition(contentViewer).X;
			double requiredPositionY = Mouse.GetPosition(contentViewer).Y;

			if (requiredPositionX < 0 || requiredPositionX > viewPortWidth - timeCursor.ActualWidth || requiredPositionY < 0 || requiredPositionY > viewPortHeight)
			{
				return;
			}
			Thickness margin = new Thickness(requiredPositionX, 0, 0, 0);
			timeCursor.Margin = margin;
			timeCursor.Visibility = Visibility.Visible;
			return;
		}

		/// <summary>
		/// Recomputes MinZoom as log2 of the available width divided by the pixel width of the
		/// whole timeline at zoom 1; for example an 800 px viewport and a 1600 px timeline give
		/// log2(0.5) = -1.
		/// </summary>
		private void trackContentViewer_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			double width = TimeLineConstant.ConvertTimeToUIWidth(1, TimeLineConstant.GetScrollViewerTime(timelineVM.DurationWithInvisilbleItems, FrameRate));
			// ViewportWidth may still hold the old value here, so adding the change in size
			// estimates the new viewport width.
			double minZoomRato = ((sender as ScrollViewer).ViewportWidth + e.NewSize.Width - e.PreviousSize.Width) / width;
			// A zero or negative estimate would make the logarithm invalid, so the current actual
			// width is used instead.
			if (minZoomRato <= 0)
			{
				minZoomRato = (trackContentViewer.ActualWidth - trackContentViewerVerticalScrollBarWidth) / width;
			}
			this.timelineVM.MinZoom = Math.Log(minZoomRato, 2);
		}

		private void EditorValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			ScrollKeepTimeCursorVisible();
		}

		double FrameRate { get { return this.timelineVM.FrameRate; } }

		/// <summary>
		/// Copies the track area's horizontal scroll to the time bar, so the ticks stay aligned
		/// with the items; a purely vertical scroll is ignored.
		/// </summary>
		private void TrackContentViewerScrollChanged(object sender, ScrollChangedEventArgs e)
		{
			ScrollViewer timeBarScrollViewer = ((FrameworkElement)sender).FindName("TimeBarContainer") as ScrollViewer;
			if (timeBarScrollViewer == null)
			{
				return;
			}
			if (e.HorizontalChange != 0)
			{
				timeBarScrollViewer.ScrollToHorizontalOffset(e.HorizontalOffset);
			}
		}

		/// <summary>
		/// Hides the hover marker while the cursor is being dragged with the left button.
		/// </summary>
		private void TimeCursorMouseMove(object sender, MouseEventArgs e)
		{
			FrameworkElement timeCursor = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
			if (timeCursor == null)
			{
				return;
			}
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				timeCursor.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// Pressing on the tick grid hides the hover marker, and releasing shows it again.
		/// </summary>
		private void TimeTickGridPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			FrameworkElement timeCursor = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
			if (timeCursor == null)
			{
				return;
			}
			timeCursor.Visibility = Visibility.Hidden;
		}

		private void TimeTickGridPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			FrameworkElement timeCursor = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
			if (timeCursor == null)
			{
				return;
			}
			timeCursor.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// During a left-button drag over the tick grid the marker stays hidden; at any other time
		/// a move shows it again.
		/// </summary>
		private void TimeTickGridPreviewMouseMove(object sender, MouseEventArgs e)
		{
			FrameworkElement timeCursor = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
			if (timeCursor == null)
			{
				return;
			}
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				timeCursor.Visibility = Visibility.Hidden;
				return;
			}
			timeCursor.Visibility = Visibility.Visible;
		}

		private void TimeDisplayerMouseMove(object sender, MouseEventArgs e)
		{
			FrameworkElement timeCursor = ((FrameworkElement)sender).FindName("CursorMarker") as FrameworkElement;
			if (timeCursor == null)
			{
				return;
			}
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				timeCursor.Visibility = Visibility.Hidden;
			}
		}

		/// <summary>
		/// After the time is typed into the time display, the view scrolls back to the cursor if it
		/// is now off-screen.
		/// </summary>
		private void TimeDisplayerTextInput(object sender, RoutedEventArgs e)
		{
			ScrollKeepTimeCursorVisible();
		}
        #endregion
        #region internal member function
        internal void UpdateDraggingLine(double offset,List<double> arrowPoints)
        {
        }

        #region zoom bar
        /// <summary>
        /// Recomputes MinZoom from the viewer's current actual width; AttachUIEvent calls it last,
        /// once the cached viewer is set.
        /// </summary>
        internal void UpdateZoomBar()
        {
            double width = TimeLineConstant.ConvertTimeToUIWidth(1, TimeLineConstant.GetScrollViewerTime(timelineVM.DurationWithInvisilbleItems, FrameRate));
            double minZoomRato = (trackContentViewer.ActualWidth - trackContentViewerVerticalScrollBarWidth) / width;
            this.timelineVM.MinZoom = Math.Log(minZoomRato, 2);
        }

        /// <summary>
        /// Picks a zoom level that fits the whole duration into the viewport, capped at ratio 1,
        /// and stores its base-2 logarithm as ZoomBarValue before scrolling to the start; an empty
        /// timeline (duration 0 or less) changes nothing.
        /// </summary>
        internal void ZoomToView()
        {
            if (timelineVM.DurationWithInvisilbleItems > 0)
            {
                // The long cast truncates the scaled duration, so a duration smaller than
                // MAX_ZOOM_RATE gives 0 here and the division below becomes infinite, which
                // Math.Min then caps at 1.
                long temp = (long)(timelineVM.DurationWithInvisilbleItems / TimeLineConstant.MAX_ZOOM_RATE);
                double zoomRatio = Math.Min(1, (trackContentViewer.ActualWidth - trackContentViewerVerticalScrollBarWidth) / temp / TimeLineConstant.ONE_FRAME_WIDTH);
                this.timelineVM.ZoomBarValue = Math.Log(zoomRatio, 2);
            ScrollTimelineHorizontal(0);
            }
        }
        #endregion
        internal void SetInsertLineVisibility(bool bVisible)
        {
        }

        /// <summary>
        /// Sets the follow timer's interval from where the mouse is relative to the time bar
        /// viewport; both outcomes currently use SHORT_DRAG_TIME.
        /// </summary>
        internal void SelectTimerInterval(DispatcherTimer timer)
        {
            ScrollViewer timeBarScrollViewer = timeline.FindName("TimeBarContainer") as ScrollViewer;
            if (timeBarScrollViewer == null)
            {
                return;
            }
            double mouseX = Mouse.GetPosition(timeBarScrollViewer).X;
            if (mouseX > timeBarScrollViewer.ViewportWidth || mouseX < 0)
            {
                timer.Interval = TimeSpan.FromMilliseconds(SHORT_DRAG_TIME);
                return;
            }

            timer.Interval = TimeSpan.FromMilliseconds(SHORT_DRAG_TIME);
        }

        /// <summary>
        /// Clamps a requested cursor X to the content width, snaps it through
        /// GetRoundUIWidthFromUIWidth, scrolls it into view and converts it to a time that becomes
        /// CurrentTime.
        /// </summary>
        internal void MoveTimeCursor(double requiredPositionX)
        {
            double maxTickWidth = this.GetTimelineContentWidth();

            if (requiredPositionX < 0)//限制时间线的区域,不足0则等于0
            {
                requiredPositionX = 0;//cursor linethumb can not move out of scroll viewer
            }
            else if (requiredPositionX > maxTickWidth)
            {
                requiredPositionX = maxTickWidth;
            }

            double roundUIWidth = TimeLineConstant.GetRoundUIWidthFromUIWidth(timelineVM.Zoom, requiredPositionX);
            this.ScrollTimelineHorizontal(roundUIWidth);
            long currentTime = TimeLineConstant.ConvertUIWidthToTime(timelineVM.Zoom, roundUIWidth);
            // Only a changed time is written, so holding the cursor still during a drag does not
            // push repeated updates into the view model.
            if (timelineVM.CurrentTime != currentTime)
            {
                timelineVM.SetCurrentTime(currentTime);
            }
        }
        internal void ScrollKeepHorizontalMiddle()
        {
            ScrollKeepView(timelineVM.CurrentTime);
        }

        /// <summary>
        /// Scrolls so that viewTime lands in the middle of the viewport; for example with offset
        /// 1000, width 800 and the target at 1600, offset is 200, the target position is 2000, and
        /// ScrollTimelineHorizontal moves the view to 1200, putting 1600 at the middle.
        /// </summary>
        internal void ScrollKeepView(long viewTime)
        {
            if (timeline == null)
            {
                return;
            }
            ScrollViewer contentViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            double viewUIWidth = TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, viewTime);
            double contentViewStart = contentViewer.ContentHorizontalOffset;
            double contentViewerWidth = contentViewer.ViewportWidth;
            double viewMiddle = contentViewStart + contentViewerWidth / 2;
            double offset = viewUIWidth - viewMiddle;
            // Passing the right edge plus the offset makes ScrollTimelineHorizontal take its
            // right-edge branch, which subtracts the viewport width again; an offset of exactly 0
            // lands on the edge, counts as visible, and causes no scroll.
            if (offset >= 0)
            {
                this.ScrollTimelineHorizontal((int)(contentViewStart + contentViewerWidth + offset));
            }
            else
            {
                // A negative offset puts the position left of the view, so
                // ScrollTimelineHorizontal scrolls straight to it and the view moves left by that
                // amount.
                this.ScrollTimelineHorizontal((int)(contentViewStart + offset));

            }
        }
        /// <summary>
        /// Scrolls the track area so that viewTime sits at the left edge; the time bar follows
        /// through TrackContentViewerScrollChanged.
        /// </summary>
        internal void ScrollKeepHorizontalOffsetView(long viewTime)
        {
            if (timeline == null)
            {
                return;
            }
            ScrollViewer contentViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            double viewUIWidth = TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, viewTime);
            contentViewer.ScrollToHorizontalOffset(viewUIWidth);
        }

        /// <summary>
        /// Scrolls only as far as needed: a position already inside the viewport (edges included)
        /// causes no scroll, one to the left becomes the new left edge, and one to the right
        /// becomes the new right edge. Both viewers are set explicitly so they match even before
        /// ScrollChanged fires.
        /// </summary>
        internal void ScrollTimelineHorizontal(double positionX)
        {
            var trackContentViewer = this.timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            var timeBarScrollViewer = this.timeline.FindName("TimeBarContainer") as ScrollViewer;
            if (trackContentViewer == null || timeBarScrollViewer == null)
            {
                return;
            }
            if (positionX >= trackContentViewer.HorizontalOffset && positionX <= trackContentViewer.HorizontalOffset + trackContentViewer.ViewportWidth)
            {
                return;
            }
            else if (positionX < trackContentViewer.HorizontalOffset)
            {
                trackContentViewer.ScrollToHorizontalOffset(positionX);
                timeBarScrollViewer.ScrollToHorizontalOffset(positionX);
            }
            else
            {
                double tempHorizontalOffset = positionX - trackContentViewer.ViewportWidth;
                trackContentViewer.ScrollToHorizontalOffset(tempHorizontalOffset);
                timeBarScrollViewer.ScrollToHorizontalOffset(tempHorizontalOffset);
            }
        }
        /// <summary>
        /// Scrolls only the track viewer, to an absolute offset.
        /// </summary>
        internal void ScrollTimeline_ContentTrackScrollViewerHorizontal(double positionX)
        {
            var trackContentViewer = this.timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (trackContentViewer == null)
            {
                return;
            }
            trackContentViewer.ScrollToHorizontalOffset(positionX);
        }
        /// <summary>
        /// Vertical counterpart of ScrollTimelineHorizontal: the smallest scroll that brings
        /// positionY inside the viewport.
        /// </summary>
        internal void ScrollTimelineVertical(double positionY)
        {
            var trackContentViewer = this.timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (trackContentViewer == null)
            {
                return;
            }
            if (positionY >= trackContentViewer.VerticalOffset && positionY <= trackContentViewer.VerticalOffset + trackContentViewer.ViewportHeight)
            {
                return;
            }
            else if (positionY < trackContentViewer.VerticalOffset)
            {
                trackContentViewer.ScrollToVerticalOffset(positionY);
            }
            else
            {
                double tempVerticalOffset = positionY - trackContentViewer.ViewportHeight;
                trackContentViewer.ScrollToVerticalOffset(tempVerticalOffset);
            }
        }
        internal void ScrollTimelineVerticalDown()
        {
            var trackContentViewer = this.timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (trackContentViewer == null)
            {
                return;
            }
            trackContentViewer.LineDown();
        }
        internal void ScrollTimelineVerticalUp()
        {
            var trackContentViewer = this.timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (trackContentViewer == null)
            {
                return;
            }
            trackContentViewer.LineUp();
        }
        /// <summary>
        /// Centers the view on the current time only when the cursor is outside the visible range,
        /// so a visible cursor never causes a jump.
        /// </summary>
        internal void ScrollKeepTimeCursorVisible()
        {
            if (this.timeline == null)
            {
                return;
            }
            ScrollViewer contentViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            double cursorUIWidth = TimeLineConstant.ConvertTimeToUIWidth(timelineVM.Zoom, timelineVM.CurrentTime);
            double start = contentViewer.ContentHorizontalOffset;
            double end = start + contentViewer.ViewportWidth;
            if (cursorUIWidth < start || cursorUIWidth > end)
            {
                ScrollKeepHorizontalMiddle();
            }
        }

        /// <summary>
        /// Keeps the cursor inside the middle 80 percent of the viewport during playback. When it
        /// leaves that band going forward, the view jumps so the cursor sits 10 percent in from the
        /// left; going backward, 10 percent in from the right. For example, with width 1000 and
        /// offset 0, a forward cursor at 950 passes 900 and the view scrolls to 850.
        /// </summary>
        internal void ScrollTimelineWhenPlaying()
        {
            if (this.timeline == null)
            {
                return;
            }
            ScrollViewer contentViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            double cursorUIWidth = TimeLineConstant.ConvertTimeToUIWidth(timelineVM.Zoom, timelineVM.CurrentTime);
            double offset = 0.1 * contentViewer.ViewportWidth;
            double playBegin = contentViewer.ContentHorizontalOffset + offset;
            double playEnd = contentViewer.ContentHorizontalOffset + contentViewer.ViewportWidth - offset;
            if (cursorUIWidth > playEnd || cursorUIWidth < playBegin)
            {
                // preCurrentTime equal to CurrentTime counts as forward.
                if (timelineVM.preCurrentTime <= timelineVM.CurrentTime)
                {
                    contentViewer.ScrollToHorizontalOffset((int)(cursorUIWidth - offset));
                }
                else
                {
                    contentViewer.ScrollToHorizontalOffset((int)(cursorUIWidth + offset - contentViewer.ViewportWidth));
                }
            }
        }

        internal double GetTimelineContentWidth()
        {

            FrameworkElement timelineContentGrid = (FrameworkElement)timeline.FindName("Timeline_ContentTracks");
            return timelineContentGrid.ActualWidth;
        }

        internal double GetTimelineViewportStart()
        {
            ScrollViewer contentViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (contentViewer != null)
            {
                return contentViewer.ContentHorizontalOffset;
            }
            return 0;
        }

        /// <summary>
        /// Reads the cached time bar field, so it returns 0 until AttachUIEvent has run.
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
            ScrollViewer contentViewer = timeline.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            if (contentViewer != null)
            {
                return contentViewer.ViewportWidth;
            }
            return 0;
        }

        private   DispatcherTimer _cursorTimer;
        /// <summary>
        /// Sets ForceCursor on the window's root visual and restarts the half-second countdown;
        /// calling it again before the timer fires pushes the release back by a full interval.
        /// </summary>
        internal void ForceForbiddenCursor()
        {
            if (timeline != null)
            {
                FrameworkElement rootElement = (((HwndSource)PresentationSource.FromVisual(timeline)).RootVisual as FrameworkElement);
                if (rootElement != null)
                {
                    rootElement.ForceCursor = true;
                }
                // Stopping before starting resets the elapsed time, because Start alone on a
                // running timer would not restart the countdown.
                if (_cursorTimer.IsEnabled)
                {
                    _cursorTimer.Stop();
                }

                _cursorTimer.Start();
            }
        }

        /// <summary>
        /// Edges that touch count as overlapping, because every comparison is strict.
        /// </summary>
        private static bool IsRectOverlay(Rect rect1, Rect rect2)
        {
            return !(rect1.Right < rect2.Left || rect1.Left > rect2.Right || rect1.Bottom < rect2.Top || rect1.Top > rect2.Bottom);
        }

        /// <summary>
        /// One-shot handler: it stops itself, then turns off the forced cursor and sets the root
        /// cursor to the arrow.
        /// </summary>
        private void _cursorTimer_Tick(object sender, EventArgs e)
        {
            _cursorTimer.Stop();

            if (timeline != null)
            {
                FrameworkElement rootElement = (((HwndSource)PresentationSource.FromVisual(timeline)).RootVisual as FrameworkElement);
                if (rootElement != null)
                {
                    rootElement.ForceCursor = false;
                    rootElement.Cursor = Cursors.Arrow;
                }
            }
        }
        internal void FocusTimeline()
        {
            if (timeline != null)
            {
                Keyboard.Focus(timeline);
            }
        }

        #endregion
        #region interface method implementation IEventHelper

        /// <summary>
        /// Finds and caches the named timeline parts, initializes the zoom limits and subscribes
        /// all handlers; DetachUIEvent unsubscribes the same set.
        /// </summary>
        public void AttachUIEvent(FrameworkElement element)
        {
            if (element == null)
            {
                return;
            }

            UIElement timeCursor = element.FindName("TimeCursor") as UIElement;
            this.timeBarScrollViewer = element.FindName("TimeBarContainer") as ScrollViewer;
            this.trackContentViewer = element.FindName("Timeline_ContentTrackScrollViewer") as ScrollViewer;
            FrameworkElement cursorMarker = element.FindName("CursorMarker") as FrameworkElement;
            timeTickGrid = element.FindName("TimeTickGrid") as Grid;
            subtitleItemContentRoot = element.FindName("TimeBarContentContainer") as Grid;
            // With the width set to 0, the zoom formulas use the full width of the track viewer.
            trackContentViewerVerticalScrollBarWidth = 0;
            // When ZoomBarValue is -1, MinZoom is computed from the duration in frames times
            // ONE_FRAME_WIDTH, and then InitZoomRatio is called.
            if (this.timelineVM.ZoomBarValue == -1)
            {
                double minZoomRato = (trackContentViewer.ActualWidth - trackContentViewerVerticalScrollBarWidth) / (TimeLineConstant.GetScrollViewerTime(timelineVM.DurationWithInvisilbleItems, FrameRate) * TimeLineConstant.ONE_FRAME_WIDTH);
                this.timelineVM.MinZoom = Math.Log(minZoomRato, 2);
                this.timelineVM.InitZoomRatio();
            }
            trackContentViewer.SizeChanged += trackContentViewer_SizeChanged;

            if (trackContentViewer != null)
            {
                this.timelineVM.IsInsertLineVisible = false;

            }
            trackContentViewer.ScrollChanged += TrackContentViewerScrollChanged;

            if (timeCursor != null)
            {
                timeCursor.MouseMove += TimeCursorMouseMove;
                timeCursor.MouseLeftButtonDown += timeCursor_MouseLeftButtonDown;
                timeCursor.MouseLeftButtonUp += timeCursor_MouseLeftButtonUp;
            }
            if (timeBarScrollViewer != null)
            {
                timeBarScrollViewer.PreviewMouseMove += timeBarScrollViewer_PreviewMouseMove;
            }

            if (cursorMarker != null && timeTickGrid != null)
            {
                timeTickGrid.PreviewMouseLeftButtonDown += TimeTickGridPreviewMouseLeftButtonDown;
                timeTickGrid.PreviewMouseLeftButtonUp += TimeTickGridPreviewMouseLeftButtonUp;
                timeTickGrid.PreviewMouseMove += TimeTickGridPreviewMouseMove;
            }
            

            UpdateZoomBar();
        }

        /// <summary>
        /// Marks the zoom slider as being dragged, and records whether the time cursor was visible
        /// at the start, presumably so zooming can keep it in the middle.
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
        /// Unsubscribes the handlers; the scroll and size handlers are removed from the cached
        /// viewer field, while the other elements are looked up again from the given element.
        /// </summary>
        public void DetachUIEvent(FrameworkElement element)
        {
            if (element == null)
            {
                return;
            }

            UIElement timeCursor = element.FindName("TimeCursor") as UIElement;
            UIElement tracksContainer = element.FindName("Timeline_ContentTracks") as UIElement;
            ScrollViewer timeBarScrollViewer = element.FindName("TimeBarContainer") as ScrollViewer;
            FrameworkElement cursorMarker = element.FindName("CursorMarker") as FrameworkElement;

            Grid timeTickGrid = element.FindName("TimeTickGrid") as Grid;
            if (timeCursor != null)
            {
                timeCursor.MouseMove -= TimeCursorMouseMove;
                timeCursor.MouseLeftButtonDown -= timeCursor_MouseLeftButtonDown;
                timeCursor.MouseLeftButtonUp -= timeCursor_MouseLeftButtonUp;
            }

            if (trackContentViewer != null)
            {
                trackContentViewer.ScrollChanged -= TrackContentViewerScrollChanged;
                trackContentViewer.SizeChanged -= trackContentViewer_SizeChanged;
            }

            if (timeBarScrollViewer != null)
            {
                timeBarScrollViewer.PreviewMouseMove -= timeBarScrollViewer_PreviewMouseMove;
            }

            if (cursorMarker != null && timeTickGrid != null)
            {
                timeTickGrid.PreviewMouseLeftButtonDown -= TimeTickGridPreviewMouseLeftButtonDown;
                timeTickGrid.PreviewMouseLeftButtonUp -= TimeTickGridPreviewMouseLeftButtonUp;
                timeTickGrid.PreviewMouseMove -= TimeTickGridPreviewMouseMove;
            }

        }
        #endregion

        #region IDragDropHandler (cancel drop for sbutitle file from windows explorer)
        /// <summary>
        /// Explorer drags are left alone; otherwise a drag that was last rejected marks its effect
        /// as Link and remembers it in _effects.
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
                _effects = e.Effects;
            }
        }
        #endregion

        #region IDragDropHandler (drag and drop on track)
        private bool _isAllowDrop = true;
        private DragDropEffects _effects = DragDropEffects.All;
        /// <summary>
        /// Weak reference: it does not keep the last clicked item alive.
        /// </summary>
        private WeakReference _lastClickedItem = new WeakReference(null);
        private bool _isValidDropObjects;
        private MoveItem _moveItem;
        private IDataObject _dropData;
        /// <summary>
        /// Snapped X position where the drag entered, recorded alongside _adjustOffset.
        /// </summary>
        private double _orginalOffset;
        private double _adjustOffset;
        /// <summary>
        /// Only MoveItem data is a valid drop; _isValidDropObjects records this for OnDragOver, and
        /// the snapped entry X is stored in _adjustOffset and _orginalOffset.
        /// </summary>
        public void OnDragEnter(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                return;
            }
            if (e.Data != null)
            {
                if (!e.Data.GetDataPresent(typeof(MoveItem)))
                {
                    _isValidDropObjects = false;
                    return;
                }
                _isValidDropObjects = true;
                this._isAllowDrop = true;
                double offSetX = e.GetPosition(subtitleItemContentRoot).X;
                offSetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(timelineVM.Zoom, offSetX);
                _adjustOffset = offSetX;
                _orginalOffset = _adjustOffset;
                _effects = DragDropEffects.All;
                if (e.Data.GetDataPresent(typeof(MoveItem)))
                {
                    _dragStatus = DragStatus.Move;
                    if (_dragStatus == DragStatus.Move)
                    {
                        timelineVM.IsShowDraggingShadow = true;
                    }
                }
            }
        }

        private DragStatus _dragStatus;
        private void ClearDragResources()
        {
            this._moveItem = null;
            this._dropData = null;
            timelineVM.IsInsertLineVisible = false;
            _adjustOffset = 0;
        }

        public void OnDragLeave(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                return;
            }
            if (!_isAllowDrop)
            {
                e.Effects = DragDropEffects.Link;
                _effects = e.Effects;
            }
            timelineVM.IsShowDraggingShadow = false;
        }

        /// <summary>
        /// Every move during a drag recomputes the frame offset and accepts the position only if
        /// the moved span overlaps no unselected item. If it is free, the preview copies in
        /// DragItems shift there and the drop is allowed; otherwise the shadow hides and OnDrop
        /// will refuse.
        /// </summary>
        public void OnDragOver(object sender, DragEventArgs e)
        {
            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                e.Handled = true;
                return;
            }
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
            this._effects = DragDropEffects.All;
            if (_dragStatus == DragStatus.Move)
            {
                // Reset to false first, so a missing MoveItem leaves the drop disallowed.
                this._isAllowDrop = false;
                this._moveItem = e.Data.GetData(typeof(MoveItem)) as MoveItem;
                if (_moveItem != null)
                {
                    long offset = GetOffSet(e);
                    // The moved block runs from the left item's start frame to the right item's
                    // end frame, shifted by the offset.
                    long shiftStart = _moveItem.LeftItem.StartTimeFrame + offset;
                    long shiftDuration = _moveItem.RightItem.EndTimeFrame - _moveItem.LeftItem.StartTimeFrame;
                    // An item overlaps if it starts before the block's end and ends after the
                    // block's start; for example an item at 100 to 150 frames blocks a shifted
                    // start of 140 with length 30, while an item that ends exactly at the shifted
                    // start does not.
                    if (timelineVM.SubtitleItems.Where(item =>
                      (!timelineVM.SelectItems.Contains(item)) && ((item.StartTimeFrame <= shiftStart && item.EndTimeFrame > shiftStart)
                        || (item.StartTimeFrame < (shiftStart + shiftDuration) && item.EndTimeFrame > shiftStart))).ToList().IsNullOrEmpty())
                    {
                        int i = 0;
                        // DragItems is paired with SelectItems by position, so the i-th preview
                        // item takes the i-th selected item's times plus the offset.
                        foreach (SubtitleItem subItem in timelineVM.DragItems)
                        {
                            subItem.IsInit = true;
                            subItem.StartTime = timelineVM.SelectItems.ElementAt(i).StartTime + RefTime.FrameCountToDuration(offset, timelineVM.FrameRate);
                            subItem.EndTime = timelineVM.SelectItems.ElementAt(i).EndTime + RefTime.FrameCountToDuration(offset, timelineVM.FrameRate);
                            subItem.IsInit = false;
                            i++;
                            timelineVM.IsShowDraggingShadow = true;
                        }
                        this._isAllowDrop = true;
                    }
                    else
                    {
                        timelineVM.IsShowDraggingShadow = false;
                        _isAllowDrop = false;
                    }
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Converts the pointer position into a frame offset for the dragged block, limits it to
        /// the timeline, and snaps it to a neighbouring item when the gap is small.
        /// </summary>
        private long GetOffSet(DragEventArgs e)
        {
            double offSetX = e.GetPosition(this.subtitleItemContentRoot).X;
            double current = timeBarScrollViewer.HorizontalOffset;
            // If the time bar has scrolled since HorizontalOffset was set, the track viewer is
            // realigned to it and the difference is added to the pointer X.
            if (current != HorizontalOffset)
            {
                ScrollTimeline_ContentTrackScrollViewerHorizontal(current);
            }
            offSetX += current - HorizontalOffset;
            offSetX = TimeLineConstant.GetRoundUIWidthFromUIWidth(timelineVM.Zoom, offSetX);
            // OriginalPoint is subtracted, so the offset measures how far the block moved from
            // where it was grabbed.
            long offset = TimeLineConstant.ConvertUIWidthToTime(timelineVM.Zoom, offSetX - _moveItem.OriginalPoint);
            long deltaBegin = 0 - _moveItem.LeftItem.StartTimeFrame;
            long deltaEnd = RefTime.DurationToFrameCount(timelineVM.Duration, timelineVM.FrameRate) - _moveItem.RightItem.EndTimeFrame;
            // The clamp keeps the block start at or after frame 0 and the block end at or before
            // the duration in frames.
            if (offset < deltaBegin)
            {
                offset = deltaBegin;
            }
            if (offset > deltaEnd)
            {
                offset = deltaEnd;
            }
            if (offset < 0)
            {
                // Takes the last item in list order that ends at or before the new start; with
                // none, the snap target is frame 0.
                SubtitleItem target = timelineVM.SubtitleItems.LastOrDefault(item =>
                {
                    return item.EndTimeFrame <= _moveItem.LeftItem.StartTimeFrame + offset;
                });
                long frameNum = 0;
                if (target != null)
                {
                #region frame
                    frameNum = target.EndTimeFrame;
                #endregion
                }
                // Snaps left when the gap is at most 10 px at the current zoom; for example a
                // block at 200 moved by -50 to 150, next to an item ending at 148, gets offset 148
                // - 200 = -52 if those 2 frames span at most 10 px.
                if ((_moveItem.LeftItem.StartTimeFrame + offset > 0) && (TimeLineConstant.ConvertTimeToUIWidth(timelineVM.Zoom, _moveItem.LeftItem.StartTimeFrame + offset - frameNum) <= 10))
                {
                    offset = (long)frameNum - (long)_moveItem.LeftItem.StartTimeFrame;
                }
            }
            else if (offset > 0)
            {
                // Takes the first item in list order that starts at or after the new end; with
                // none, the snap target is the end of the duration.
                SubtitleItem target = timelineVM.SubtitleItems.FirstOrDefault(item =>
                {
                    return item.StartTimeFrame >= _moveItem.RightItem.EndTimeFrame + offset;
                });
                #region frame
                long frameNum = (long)RefTime.DurationToFrameCount(timelineVM.Duration, timelineVM.FrameRate);
                #endregion
                if (target != null)
                {
                    #region frame
                    frameNum = target.StartTimeFrame;
                    #endregion
                }
                // Snaps right under the same 10 px rule, but only when the block end is still
                // before the duration end.
                if((_moveItem.RightItem.EndTimeFrame + offset < RefTime.DurationToFrameCount(timelineVM.Duration, timelineVM.FrameRate)) 
                    && (TimeLineConstant.ConvertTimeToUIWidth(timelineVM.Zoom, frameNum - (_moveItem.RightItem.EndTimeFrame + offset)) <= 10))
                {
                    offset = (long)frameNum - (long)_moveItem.RightItem.EndTimeFrame;
                }
                
            }
            return offset;
        }

        /// <summary>
        /// Accepts a drop only if a drag status was set, the last drag-over allowed it and the
        /// shadow is showing; otherwise it only clears the drag state.
        /// </summary>
        public void OnDrop(object sender, DragEventArgs e)
        {

            if (DragDropHelper.IsFromWindowsExplorer(e))
            {
                return;
            }
            this.timelineVM.IsInsertLineVisible = false;
            if (_dragStatus == DragStatus.None || !_isAllowDrop || !timelineVM.IsShowDraggingShadow)
            {
                ClearDragResources();
                return;
            }
            if (_dragStatus == DragStatus.Move)
            {
                _moveItem = e.Data.GetData(typeof(MoveItem)) as MoveItem;
                // The offset is computed again at the drop point instead of reusing the last
                // drag-over value.
                long offset = GetOffSet(e);
                MoveItems(offset);
            }
            else
            {
                timelineVM.IsShowDraggingShadow = false;
                _dropData = e.Data;
            }
        }

        /// <summary>
        /// Removes the selected items, finds the list index where the moved block belongs, and
        /// reinserts the items there in start-time order with shifted times. Positions are then
        /// renumbered, and every item whose properties changed goes into a single undo operation. A
        /// zero offset changes nothing and only clears the drag state.
        /// </summary>
        private void MoveItems(long offset)
        {
            if (_dragStatus == DragStatus.Move && offset != 0)
            {

                #region frame
                long offsetStartTimeFrame = _moveItem.LeftItem.StartTimeFrame + offset;
                long itemDuration = (long)_moveItem.RightItem.EndTimeFrame -_moveItem.LeftItem.StartTimeFrame;
                #endregion
                // dropIndex counts the remaining items that stay before the block.
                long dropIndex = (long)0;

                IOrderedEnumerable<SubtitleItem> moveItemsOrdered;
                foreach (SubtitleItem item in _moveItem.SelectItems)
                {
                    this.timelineVM.SubtitleItems.Remove(item);
                }
                foreach (SubtitleItem subtitleItem in this.timelineVM.SubtitleItems)
                {
                    // Moving right, the scan stops at the first remaining item that starts after
                    // the new block start.
                    if(offset >0 && !_moveItem.SelectItems.Contains(subtitleItem)
                        && subtitleItem.StartTimeFrame > offsetStartTimeFrame)
                    { break; }
                    // Moving left, the scan stops at the first remaining item that ends after the
                    // new block end.
                    if (offset < 0 && !_moveItem.SelectItems.Contains(subtitleItem)
                        && subtitleItem.EndTimeFrame > (offsetStartTimeFrame + itemDuration))
                    { break; }
                    dropIndex ++;
                }
                var temp1 = new UndoRedoOperation();
                moveItemsOrdered = _moveItem.SelectItems.OrderBy(item => item.StartTime);
                foreach (SubtitleItem subitem in moveItemsOrdered)
                {
                    subitem.StartAction(UndoType.PropertyChanged);
                    subitem.IsUpdateTimeSpan = false;
                    long beginTime = 0;
                    // The start is clamped to the end of the item just before the insertion point;
                    // after the first insert, that item is the moved item inserted just before.
                    if (dropIndex > 0)
                    {
                        beginTime = this.timelineVM.SubtitleItems[(int)dropIndex - 1].EndTime;
                    }
                    long endTime = this.timelineVM.Duration;
                    // The end is clamped to the start of the item after the insertion point, or to
                    // the total duration when the block goes last.
                    if (dropIndex < timelineVM.SubtitleItems.Count)
                    {
                        endTime = this.timelineVM.SubtitleItems[(int)dropIndex].StartTime;
                    }
                    if (subitem.StartTime + RefTime.FrameCountToDuration(offset, timelineVM.FrameRate)< beginTime)
                    {
                        subitem.StartTime = beginTime;
                    }
                    else
                    {
                        subitem.StartTime = subitem.StartTime + RefTime.FrameCountToDuration(offset, timelineVM.FrameRate);
                    }
                    subitem.IsUpdateTimeSpan = true;
                    if (subitem.EndTime + RefTime.FrameCountToDuration(offset, timelineVM.FrameRate) > endTime)
                    {
                        subitem.EndTime = endTime;
                    }
                    else
                    {
                        subitem.EndTime = subitem.EndTime + RefTime.FrameCountToDuration(offset, timelineVM.FrameRate);
                    }
                    this.timelineVM.SubtitleItems.Insert((int)dropIndex, subitem);
                    timelineVM.PlaybackController.ChangeSubtilePosition(subitem);
                    // Advancing the index keeps the moved items consecutive and in start-time
                    // order.
                    dropIndex++;
                }
                dropIndex = 0;
                // Renumbers every item's Position from 1 in list order; items that were not moved
                // open their undo action here, because the moved ones already opened theirs above.
                foreach (SubtitleItem subitem in this.timelineVM.SubtitleItems)
                {
                    if (!moveItemsOrdered.Contains(subitem))
                    {
                        subitem.StartAction(UndoType.PropertyChanged);
                    }
                    dropIndex++;
                    subitem.Position = dropIndex;
                    // Only items for which EndAction returns true are recorded, and the history
                    // entry is added only if at least one item changed.
                    if (subitem.EndAction() == true)
                    {
                        temp1.Items.Add(subitem);
                    }
                }
                _moveItem = null;
                if (temp1.Items.Count > 0)
                {
                    SubtitleEditHistory.AddHistory(temp1);
                }
            }
            ClearDragResources();

        }
        #endregion
        #endregion
    }

}
