/*
 * Lets the user set and drag the timeline's time cursor from the tick grid of the time ruler. A
 * left press moves the cursor to the press point through the view model's TimelineEventHelper,
 * captures the mouse to the grid and starts a timer. Each tick reads the pointer again and moves
 * the cursor, so dragging keeps working outside the grid. The timer stops when the button is
 * released over the grid, when a tick finds the button up or the capture lost, or when
 * DetachUIEvent runs.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DorleRex.Timeline.ViewModels;

namespace DorleRex.Timeline.Helper
{
    /// <summary>
    /// The time ruler above the tracks: pressing the left button on its tick grid moves the time
    /// cursor there, and dragging keeps moving it (also beyond the grid, scrolling the timeline)
    /// until the button is released.
    /// </summary>
    internal class TimeBarEventHelper : IEventHelper
    {
        /// <summary>
        /// Kept so the timer tick can find the grid again by name; AttachUIEvent and DetachUIEvent
        /// search the element they are given instead.
        /// </summary>
        private readonly FrameworkElement timeBar;
        private readonly TimelineViewModel timelineVM;
        /// <summary>
        /// Created on the first successful capture and reused for every later drag; null until
        /// then.
        /// </summary>
        private DispatcherTimer timeCursorMoveTimer;

        public TimeBarEventHelper(FrameworkElement element, TimelineViewModel timeline)
        {
            timeBar = element;
            timelineVM = timeline;
        }

        public void AttachUIEvent(FrameworkElement element)
        {
            var timeTickGrid = element?.FindName("TimeTickGrid") as UIElement;
            if (timeTickGrid != null)
            {
                timeTickGrid.MouseLeftButtonDown += TimeTickGrid_MouseLeftButtonDown;
                timeTickGrid.MouseLeftButtonUp += TimeTickGrid_MouseLeftButtonUp;
            }
        }

        public void DetachUIEvent(FrameworkElement element)
        {
            var timeTickGrid = element?.FindName("TimeTickGrid") as UIElement;
            if (timeTickGrid != null)
            {
                timeTickGrid.MouseLeftButtonDown -= TimeTickGrid_MouseLeftButtonDown;
                timeTickGrid.MouseLeftButtonUp -= TimeTickGrid_MouseLeftButtonUp;
            }
            timeCursorMoveTimer?.Stop();
        }

        private void TimeTickGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var timeTickGrid = (UIElement)sender;
            timelineVM.TimelineEventHelper?.MoveTimeCursor(e.GetPosition(timeTickGrid).X);
            // Capture sends mouse input to the grid even when the pointer leaves it; if capture
            // fails, only the single jump above happens and no timer runs.
            if (Mouse.Capture(timeTickGrid))
            {
                if (timeCursorMoveTimer == null)
                {
                    // A 2 ms interval makes ticks follow each other closely, though the dispatcher
                    // limits the real rate.
                    timeCursorMoveTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(2) };
                    timeCursorMoveTimer.Tick += TimeCursorMoveTimer_Tick;
                }
                timeCursorMoveTimer.Start();
            }
            // Handled stops the press from bubbling to elements behind the ruler.
            e.Handled = true;
        }

        private void TimeTickGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Mouse.Capture(null);
            timeCursorMoveTimer?.Stop();
            e.Handled = true;
        }

        private void TimeCursorMoveTimer_Tick(object sender, EventArgs e)
        {
            var timeTickGrid = timeBar?.FindName("TimeTickGrid") as UIElement;
            // The drag ends when the button was released where the grid didn't see it, or another
            // element took the mouse.
            if (timeTickGrid == null || Mouse.LeftButton != MouseButtonState.Pressed || !timeTickGrid.IsMouseCaptured)
            {
                if (timeTickGrid != null && timeTickGrid.IsMouseCaptured)
                    Mouse.Capture(null);
                timeCursorMoveTimer.Stop();
                return;
            }
            TimelineEventHelper helper = timelineVM.TimelineEventHelper;
            if (helper == null)
                return;
            // Positions are relative to the grid, so while capture holds and the pointer is
            // outside, they can be negative or past its width.
            helper.MoveTimeCursor(Mouse.GetPosition(timeTickGrid).X);
            // On each tick the timer is passed to the timeline helper through SelectTimerInterval.
            helper.SelectTimerInterval(timeCursorMoveTimer);
        }
    }
}
