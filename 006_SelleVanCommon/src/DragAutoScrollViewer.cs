/*
 * Scrolls itself while something is dragged near its edges. OnPreviewDragOver starts a 10 ms
 * DispatcherTimer once the pointer enters the 40-pixel margin along any side. Each TickDragScroll
 * scrolls toward every edge the pointer is near and speeds up. CancelDrag tears the timer down
 * when the pointer leaves the margins or the bounds, when the control is not loaded, or on drop.
 * dragScrollTimer and dragVelocity are the state these handlers share, and arrow-key scrolling can
 * be switched off through IsCancelLineNavigation.
 */
using Ellemex.Disc.Project.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SelleVan.Common
{
    public class DragAutoScrollViewer : ScrollViewer
    {
        #region event
        protected override void OnPreviewDragOver(DragEventArgs e)
        {
            base.OnPreviewDragOver(e);

            Point p0 = MouseUtilities.GetMousePosition(this);
            if (p0.Y < DragMargin || p0.Y > this.RenderSize.Height - DragMargin || p0.X < DragMargin || p0.X > this.RenderSize.Width - DragMargin)
            {
                // A null timer means no auto-scroll is running. The check keeps repeated drag-over
                // events from stacking timers, and velocity is reset only here, when a new run
                // starts.
                if (dragScrollTimer == null)
                {
                    dragVelocity = DragInitialVelocity;

                    // Drag auto-scrolling timer.
                    dragScrollTimer = new DispatcherTimer();
                    dragScrollTimer.Tick += new EventHandler(TickDragScroll);
                    dragScrollTimer.Interval = TimeSpan.FromMilliseconds(DragInterval);
                    dragScrollTimer.Start();
                }
            }
        }

        protected override void OnPreviewDrop(DragEventArgs e)
        {
            base.OnPreviewDrop(e);

            CancelDrag();
        }
        #endregion event
        
        #region method
        private void CancelDrag()
        {
            // Does nothing when no timer runs; otherwise it detaches the handler, stops the timer
            // and drops it, so the next drag-over inside a margin starts a fresh run.
            if (dragScrollTimer != null)
            {
                dragScrollTimer.Tick -= new EventHandler(TickDragScroll);
                dragScrollTimer.Stop();
                dragScrollTimer = null;
            }
        }
        private void DragScroll(DragDirection direction)
        {
            double offset = 0;
            if (direction == DragDirection.Up)
            {
                // Each step moves velocity × interval pixels, which is 0.05 × 10 = 0.5 pixel at
                // the start. Up and left moves stop at zero.
                offset = Math.Max(0, VerticalOffset - dragVelocity * DragInterval);
                this.ScrollToVerticalOffset(offset);
            }
            else if (direction == DragDirection.Down)
            {
                offset = Math.Max(0, VerticalOffset + dragVelocity * DragInterval);
                ScrollToVerticalOffset(offset);
            }
            else if (direction == DragDirection.Left)
            {
                offset = Math.Max(0, HorizontalOffset - dragVelocity * DragInterval);
                ScrollToHorizontalOffset(offset);
            }
            else if (direction == DragDirection.Right)
            {
                offset = Math.Max(0, HorizontalOffset + dragVelocity * DragInterval);
                ScrollToHorizontalOffset(offset);
            }
            // Velocity grows by 0.0005 × 10 = 0.005 per call up to 2.0. From 0.05 it takes 390
            // calls to reach the cap, after which each step moves 20 pixels. In a corner two calls
            // happen per tick, so speed builds twice as fast.
            dragVelocity = Math.Min(DragMaxVelocity, dragVelocity + DragAcceleration * DragInterval);
        }

        private void TickDragScroll(object sender, EventArgs e)
        {
            bool isDone = true;

            if (this.IsLoaded)
            {
                Rect bounds = new Rect(this.RenderSize);
                Point p0 = MouseUtilities.GetMousePosition(this);
                // Outside the bounds or the margins isDone stays true and the run ends. A pointer
                // that returns to a margin restarts through OnPreviewDragOver at the initial
                // velocity.
                if (bounds.Contains(p0))
                {
                    // The vertical and horizontal checks are independent, so a corner scrolls on
                    // both axes in one tick.
                    if (p0.Y < DragMargin)
                    {
                        DragScroll(DragDirection.Up);
                        isDone = false;
                    }
                    else if (p0.Y > this.RenderSize.Height - DragMargin)
                    {
                        DragScroll(DragDirection.Down);
                        isDone = false;
                    }

                    if (p0.X < DragMargin)
                    {
                        DragScroll(DragDirection.Left);
                        isDone = false;
                    }
                    else if (p0.X > this.RenderSize.Width - DragMargin)
                    {
                        DragScroll(DragDirection.Right);
                        isDone = false;
                    }
                }
            }

            if (isDone)
            {
                CancelDrag();
            }
        }
        #endregion method

        #region private vars.
        private static readonly double DragAcceleration = 0.0005; // In pixels per millisecond
        private static readonly double DragInitialVelocity = 0.05; // In pixels per millisecond
        private static readonly double DragInterval = 10; // In milliseconds
        private static readonly double DragMargin = 40; // In virtual pixels.
        /// <summary>
        /// Caps dragVelocity, so it shares that unit and limits each tick to 20 pixels.
        /// </summary>
        private static readonly double DragMaxVelocity = 2.0;

        private DispatcherTimer dragScrollTimer;
        private double dragVelocity;
        #endregion private vars.
        private enum DragDirection
        {
            Left,
            Right,
            Up,
            Down
        }


        #region property        
        public static readonly DependencyProperty IsCancelLineNavigationProperty =
            DependencyProperty.Register("IsCancelLineNavigation", typeof(bool), typeof(DragAutoScrollViewer),
            new FrameworkPropertyMetadata(false));
        public bool IsCancelLineNavigation
        {
            get { return (bool)GetValue(IsCancelLineNavigationProperty); }
            set { SetValue(IsCancelLineNavigationProperty, value); }
        }
        #endregion

        #region override

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // With the flag set, arrow keys skip the ScrollViewer's line scrolling. The event is
            // not marked handled, so it still bubbles to ancestors.
            if (IsCancelLineNavigation &&
                (e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down))
            {
                return ;
            }
            base.OnKeyDown(e);
        }
        #endregion
    }
}
