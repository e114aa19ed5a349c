/*
 * Handles pointer input on the timeline's time bar. A left press on the tick grid moves the
 * current time to the pressed X, captures the mouse and starts a short dispatcher timer. The timer
 * keeps moving the time cursor to the pointer until the button is released or capture is lost.
 * AttachUIEvent and DetachUIEvent wire and unwire named parts of the element, so they are meant to
 * be called in pairs on the same element. Mark-in and mark-out are set from the current time only
 * when the workspace is enabled, and each is kept at least MIN_MARKIN_MARKOUT_INTERVAL away from
 * the other.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SelleVan.Common;
using System.Collections.Generic;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Pixel and time conversions here always use the timeline view model's current zoom.
    /// </summary>
    internal class TimeBarEventHelper : IEventHelper
    {
        #region Fields

        /// <summary>
        /// Element searched by name for the tick grid on each timer tick and for the content
        /// container when a mark is set.
        /// </summary>
        private FrameworkElement timeBar = null;
        /// <summary>
        /// Created on the first captured press and reused afterwards; it ticks every 2 ms while
        /// scrubbing.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timeCursorMoveTimer = null;
        private System.Windows.Threading.DispatcherTimer markInMoveTimer = null;
        private System.Windows.Threading.DispatcherTimer markOutMoveTimer = null;
        private TimelineViewModel timelineVM = null;
        /// <summary>
        /// Objects whose magnet indicators are hidden on every tick and on button release.
        /// </summary>
        private List<IMagneticObject<Int64>> magneticObjList = new List<IMagneticObject<Int64>>();
        private double mouseDownDelta = 0;
        private double dragStartX = 0;
        /// <summary>
        /// Minimum gap, in time units, kept between mark-in and mark-out.
        /// </summary>
        private const long MIN_MARKIN_MARKOUT_INTERVAL = 1;

        #endregion

        public TimeBarEventHelper(FrameworkElement element, TimelineViewModel timeline)
        {
            this.timeBar = element;
            this.timelineVM = timeline;
        }

        #region IEventHelper

        /// <summary>
        /// The right-button handler is attached only when the element has a context menu. The width
        /// listener is registered through DependencyPropertyDescriptor, which keeps a reference to
        /// the handler until RemoveValueChanged runs. DetachUIEvent is therefore needed for this
        /// helper to be released.
        /// </summary>
        public void AttachUIEvent(FrameworkElement element)
        {
            if (element != null)
            {
                var timeTickGrid = element.FindName("TimeTickGrid") as UIElement;
                var timeBarContentContainer = element.FindName("TimeBarContentContainer") as FrameworkElement;

                if (element.ContextMenu != null)
                {
                    element.MouseRightButtonDown += new MouseButtonEventHandler(timeBar_MouseRightButtonDown);
                }

                if (timeTickGrid != null)
                {
                    timeTickGrid.MouseLeftButtonDown += new MouseButtonEventHandler(timeTickGrid_MouseLeftButtonDown);
                    timeTickGrid.MouseLeftButtonUp += new MouseButtonEventHandler(timeTickGrid_MouseLeftButtonUp);
                }

                if (null != timeBarContentContainer)
                {
                    DependencyPropertyDescriptor.FromProperty(
                           FrameworkElement.ActualWidthProperty, timeBarContentContainer.GetType()).AddValueChanged(
                                    timeBarContentContainer, OnTimeBarContentActualWidthChanged);
                }
            }
        }

        public void DetachUIEvent(FrameworkElement element)
        {
            if (element != null)
            {
                var timeTickGrid = element.FindName("TimeTickGrid") as UIElement;
                var timeBarContentContainer = element.FindName("TimeBarContentContainer") as FrameworkElement;

                if (element.ContextMenu != null)
                {
                    // Removing with a newly created delegate works because delegates compare equal
                    // by target and method.
                    element.MouseRightButtonDown -= new MouseButtonEventHandler(timeBar_MouseRightButtonDown);
                }

                if (timeTickGrid != null)
                {
                    timeTickGrid.MouseLeftButtonDown -= new MouseButtonEventHandler(timeTickGrid_MouseLeftButtonDown);
                    timeTickGrid.MouseLeftButtonUp -= new MouseButtonEventHandler(timeTickGrid_MouseLeftButtonUp);
                }

                if (null != timeBarContentContainer)
                {
                    DependencyPropertyDescriptor.FromProperty(FrameworkElement.ActualWidthProperty, timeBarContentContainer.GetType()).RemoveValueChanged(timeBarContentContainer, OnTimeBarContentActualWidthChanged);
                }
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The current time jumps to the pressed X at once. Timer-driven tracking starts only if
        /// the grid gets mouse capture; otherwise the press is a single click.
        /// </summary>
        private void timeTickGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            IInputElement inputElement = (IInputElement)sender;
            double mouseX = e.GetPosition(inputElement).X;

            timelineVM.SetCurrentTime(TimeLineConstant.ConvertUIWidthToTime(timelineVM.Zoom, mouseX));

            if (Mouse.Capture(inputElement))
            {
                if (this.timeCursorMoveTimer == null)
                {
                    timeCursorMoveTimer = new System.Windows.Threading.DispatcherTimer();
                    timeCursorMoveTimer.Interval = TimeSpan.FromMilliseconds(2);

                    timeCursorMoveTimer.Tick += new EventHandler(timeCursorMoveTimer_Tick);
                }
                timeCursorMoveTimer.Start();
            }
        }

        /// <summary>
        /// Releases capture, stops tracking and clears indicators. Handled is set so the release is
        /// not routed further.
        /// </summary>
        private void timeTickGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);

            if (this.timeCursorMoveTimer != null)
            {
                timeCursorMoveTimer.Stop();
            }

            if (magneticObjList != null)
            {
                foreach (IMagneticObject<Int64> magObj in magneticObjList)
                {
                    magObj.HideMagnetIndicator(TimelineMagnetAction.Normal);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Polls the button state because the button can be released without MouseUp reaching the
        /// grid. Tracking stops when the button is up or the grid has lost capture to another
        /// element.
        /// </summary>
        private void timeCursorMoveTimer_Tick(object sender, EventArgs e)
        {
            if (magneticObjList != null)
            {
                foreach (IMagneticObject<Int64> magObj in magneticObjList)
                {
                    magObj.HideMagnetIndicator(TimelineMagnetAction.Normal);
                }
            }

            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                Mouse.Capture(null);

                if (this.timeCursorMoveTimer != null)
                {
                    timeCursorMoveTimer.Stop();
                }

                return;
            }

            var timeTickGrid = timeBar.FindName("TimeTickGrid") as UIElement;

            if (!timeTickGrid.IsMouseCaptured)
            {
                if (this.timeCursorMoveTimer != null)
                {
                    timeCursorMoveTimer.Stop();
                }

                return;
            }

            // The pointer X is read relative to the tick grid, the same space used for the press.
            double posX = Mouse.GetPosition(timeTickGrid).X;

            timelineVM.TimelineEventHelper.MoveTimeCursor(posX);

            timelineVM.TimelineEventHelper.SelectTimerInterval(timeCursorMoveTimer);
        }

        #endregion

        #region Private

        private void timeBar_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void OnTimeBarContentActualWidthChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Does nothing when the workspace is disabled. The current time is converted to a pixel X
        /// so it goes through the same range check as a position.
        /// </summary>
        internal void SetCurrentTimeAsMarkIn()
        {
            if (timelineVM.IsWorkSpaceEnabled)
            {
                this.SetMarkInPosition(TimeLineConstant.ConvertTimeToUIWidth(timelineVM.Zoom, timelineVM.CurrentTime));
            }
        }

        internal void SetCurrentTimeAsMarkOut()
        {
            if (timelineVM.IsWorkSpaceEnabled)
            {
                this.SetMarkOutPosition(TimeLineConstant.ConvertTimeToUIWidth(timelineVM.Zoom, timelineVM.CurrentTime));
            }
        }

        private double GetTimeBarContentWidth()
        {
            return ((FrameworkElement)timeBar.FindName("TimeBarContentContainer")).ActualWidth;
        }

        /// <summary>
        /// Rejects an X left of 0 or past MarkOut minus the minimum gap, returning false with
        /// nothing changed. The view scrolls to the rounded X, while MarkIn is taken from the
        /// unrounded posX. Example: with MarkOut at 100, the largest accepted X is the UI width of
        /// time 99.
        /// </summary>
        private bool SetMarkInPosition(double posX)
        {
            double totalWidth = this.GetTimeBarContentWidth();

            double maxPosX = TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.MarkOut - MIN_MARKIN_MARKOUT_INTERVAL);

            if (posX < 0 || posX > maxPosX)
            {
                return false;
            }

            double adjustedPosX = 0;
            adjustedPosX = adjustedPosX = TimeLineConstant.GetRoundUIWidthFromUIWidth(this.timelineVM.Zoom, posX);

            this.timelineVM.TimelineEventHelper.ScrollTimelineHorizontal(adjustedPosX);
            this.timelineVM.MarkIn = TimeLineConstant.ConvertUIWidthToTime(this.timelineVM.Zoom, posX);
            return true;
        }

        private bool SetMarkOutPosition(double posX)
        {
            // The lower limit is MarkIn plus the minimum gap, and the upper limit is the content
            // container's actual width. An X outside these limits returns false with nothing
            // changed.
            double totalWidth = this.GetTimeBarContentWidth();

            double minPosX = TimeLineConstant.ConvertTimeToUIWidth(this.timelineVM.Zoom, this.timelineVM.MarkIn + MIN_MARKIN_MARKOUT_INTERVAL);

            if (posX < minPosX || posX > totalWidth)
            {
                return false;
            }

            double adjustedPosX = 0;
            adjustedPosX = adjustedPosX = TimeLineConstant.GetRoundUIWidthFromUIWidth(this.timelineVM.Zoom, posX);

            this.timelineVM.TimelineEventHelper.ScrollTimelineHorizontal(adjustedPosX);
            this.timelineVM.MarkOut = TimeLineConstant.ConvertUIWidthToTime(this.timelineVM.Zoom, posX);
            return true;
        }

        #endregion
    }
}
