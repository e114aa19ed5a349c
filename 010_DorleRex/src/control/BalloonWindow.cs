/*
 * Hosts a BalloonTip's content in its own top-level window and keeps that window placed next to
 * the tip on screen. On load it finds the owner window, and from then on UpdatePosition runs
 * whenever the owner moves, resizes or changes state, or the host's size or layout changes. The
 * window closes on timeout, on ApplicationCommands.Close, or when the host unloads. Its own
 * Unloaded undoes the subscriptions and stops the timer.
 */
using DorleRex.Helper;

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Diagnostics;

namespace DorleRex.control
{
    public class BalloonWindow : Window
    {
        /// <summary>
        /// Supplies content, offsets, placement and timeout; it is never null after construction.
        /// </summary>
        BalloonTip hostingControl;
        DispatcherTimer timeoutTimer;

        public BalloonWindow(BalloonTip hostingControl)
        {
            if (null == hostingControl)
            {
                throw new ArgumentNullException("hostingControl");
            }
            this.hostingControl = hostingControl;

            Loaded += new RoutedEventHandler(self_Loaded);
            Unloaded += new RoutedEventHandler(self_Unloaded);

            // treats the actual tooltip control as
            // the DataContext of the window...
            DataContext = hostingControl;

            // copying the style of the actual tooltip
            // control...
            Style = hostingControl.WindowStyle;

            
            // Copied only once; later changes to the host's Background are not followed.
            this.Background = hostingControl.Background;

            // Lets content inside the balloon close it by raising ApplicationCommands.Close.
            this.CommandBindings.Add(
              new CommandBinding(ApplicationCommands.Close,
              close_Executed));
        }

        void self_Loaded(object sender, RoutedEventArgs e)
        {
            Owner = Window.GetWindow(hostingControl);
            // Without an owner window nothing is hooked, no timer starts and the balloon is never
            // positioned.
            if (Owner == null) return;
            try
            {
                Owner.Activate();
            }
            catch (Win32Exception ex)
            {
                // The activation failure is only logged, so loading continues.
                Trace.TraceWarning("{0}", ex);
            }
            Owner.StateChanged += new EventHandler(Owner_StateChanged);
            Owner.LocationChanged += new EventHandler(Owner_LocationChanged);
            Owner.SizeChanged += new SizeChangedEventHandler(Owner_SizeChanged);
            hostingControl.SizeChanged += new SizeChangedEventHandler(hostingControl_SizeChanged);
            hostingControl.LayoutUpdated += new EventHandler(hostingControl_LayoutUpdated);
            hostingControl.Unloaded += new RoutedEventHandler(hostingControl_Unloaded);

            if (hostingControl.Timeout != TimeSpan.Zero)
            {
                // This constructor starts the timer at once. Its first tick closes the window, and
                // the resulting unload stops the timer.
                timeoutTimer = new DispatcherTimer(
                  this.hostingControl.Timeout,
                  DispatcherPriority.ApplicationIdle,
                  new EventHandler(timeoutTimer_Tick),
                  Dispatcher.CurrentDispatcher);
            }

            UpdatePosition();
        }

        void hostingControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Close();
        }

        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                Owner.LocationChanged -= new EventHandler(Owner_LocationChanged);
                Owner.SizeChanged -= new SizeChangedEventHandler(Owner_SizeChanged);
                Owner.StateChanged -= new EventHandler(Owner_StateChanged);
                Owner = null;
            }

            if (timeoutTimer != null)
            {
                timeoutTimer.Stop();
                timeoutTimer= null;
            }

            // Runs even when no owner was found and these handlers were never added; removing an
            // absent handler has no effect.
            hostingControl.Unloaded -= new RoutedEventHandler(hostingControl_Unloaded);
            hostingControl.SizeChanged -= new SizeChangedEventHandler(hostingControl_SizeChanged);
            hostingControl.LayoutUpdated -= new EventHandler(hostingControl_LayoutUpdated);
        }

        void timeoutTimer_Tick(object sender, EventArgs e)
        {
            Close();
        }

        void close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
            // Only this close path notifies the host; timeout and host unload close silently.
            hostingControl.CloseBalloonTip();
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // A click on the balloon hands activation straight back to the owner window.
            if (Owner != null) Owner.Activate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (Owner != null) Owner.Activate();
        }

        void hostingControl_LayoutUpdated(object sender, EventArgs e)
        {
            // LayoutUpdated follows layout passes anywhere on the dispatcher, so the balloon
            // tracks the host moving inside its window, at the cost of frequent calls.
            UpdatePosition();
        }

        void Owner_StateChanged(object sender, EventArgs e)
        {
            UpdatePosition();
        }

        void Owner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePosition();
        }

        void Owner_LocationChanged(object sender, EventArgs e)
        {
            UpdatePosition();
        }

        void hostingControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePosition();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // The placement formulas use the balloon's own ActualWidth and ActualHeight, so a size
            // change has to move it too.
            UpdatePosition();
        }
        private void UpdatePosition()
        {
            // A hidden host has no useful screen position, so the window stays where it is.
            if (!hostingControl.IsVisible)
                return;

            // This monitor drives every unit conversion below, so all the points share one
            // screen's scaling.
            var screen = System.Windows.Forms.Screen.FromHandle(hostingControl.GetHandle());

            // determine attachment point of tooltip...
            var ptHCenter = new Point(hostingControl.ActualWidth / 2, hostingControl.ActualHeight / 2);

            // adjustment for horizontal offset...
            if (hostingControl.HorizontalOffset > 0)
            {
                ptHCenter.X = 0;
            }
            if (hostingControl.HorizontalOffset < 0)
            {
                ptHCenter.X = hostingControl.ActualWidth;
            }

            // adjustment for vertical offset...
            if (hostingControl.VerticalOffset > 0)
            {
                ptHCenter.Y = hostingControl.ActualHeight;
            }
            if (hostingControl.VerticalOffset < 0)
            {
                ptHCenter.Y = 0;
            }

            // PointToScreen returns device pixels, so the anchor is converted to the units the
            // placement arithmetic uses.
            Point dipLocation = NativeMethods.ConvertPixelToDIU(hostingControl.PointToScreen(ptHCenter), screen);
            double top = 0;
            double left = 0;

            // For TopLeft, an anchor at (200,300) with VerticalOffset 5, HorizontalArrowOffset 20
            // and HorizontalOffset 10 gives top 295 and left 190. Left and Right centre the
            // balloon's side on the anchor; None, with no arrow, is placed as TopLeft.
            switch (hostingControl.ArrowPlacement)
            {
                case BalloonTipArrowPlacement.None:
                case BalloonTipArrowPlacement.TopLeft:
                    top = dipLocation.Y - hostingControl.VerticalOffset;
                    left = dipLocation.X - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.TopRight:
                    top = dipLocation.Y - hostingControl.VerticalOffset;
                    // Right-aligned placements subtract the balloon's width. For example, anchor X
                    // 400, ActualWidth 150, arrow offset 20 and offset 0 give left 230.
                    left = dipLocation.X - ActualWidth - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.BottomLeft:
                    // Bottom placements subtract the balloon's height. For example, anchor Y 300,
                    // ActualHeight 80 and VerticalOffset 5 give top 215.
                    top = dipLocation.Y - ActualHeight - hostingControl.VerticalOffset;
                    left = dipLocation.X - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.BottomRight:
                    top = dipLocation.Y - ActualHeight - hostingControl.VerticalOffset;
                    left = dipLocation.X - ActualWidth - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.Left:
                    // HorizontalArrowOffset is ignored here. For example, anchor Y 300,
                    // ActualHeight 80 and VerticalOffset 0 give top 260.
                    top = dipLocation.Y - ActualHeight / 2 - hostingControl.VerticalOffset;
                    left = dipLocation.X + hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.Right:
                    top = dipLocation.Y - ActualHeight / 2 - hostingControl.VerticalOffset;
                    left = dipLocation.X - ActualWidth + hostingControl.HorizontalOffset;
                    break;
            }

            var clippingElement = hostingControl.ClippingElement;
            if (clippingElement != null)
            {
                // The clipping element's corners, converted the same way, bound the balloon's
                // top-left corner.
                var min = NativeMethods.ConvertPixelToDIU(clippingElement.PointToScreen(new Point(0, 0)), screen);
                var max = NativeMethods.ConvertPixelToDIU(clippingElement.PointToScreen(
                  new Point(clippingElement.ActualWidth, clippingElement.ActualHeight)), screen);

                // For example, min.X 100, max.X 500, ActualWidth 150 and left 420 give 350. A
                // balloon wider than the element is clamped to min.X.
                left = Math.Max(min.X, Math.Min(left, max.X - ActualWidth));
                top = Math.Max(min.Y, Math.Min(top, max.Y - ActualHeight));
            }

            // The values are converted back to pixels for SetWindowPos; the size comes from Width
            // and Height, not from the actual size.
            left = NativeMethods.ConvertDIUToPixel(left, screen);
            top = NativeMethods.ConvertDIUToPixel(top, screen);
            double width_px= NativeMethods.ConvertDIUToPixel(Width, screen);
            double height_px= NativeMethods.ConvertDIUToPixel(Height, screen);
            // Moves and sizes the window without changing z-order or activating it, so focus stays
            // with the owner.
            NativeMethods.SetWindowPos(this.GetHandle(), System.IntPtr.Zero, (int)left, (int)top, (int)width_px, (int)height_px, NativeMethods.SWP_NOOWNERZORDER | NativeMethods.SWP_NOZORDER | NativeMethods.SWP_NOACTIVATE);
        }
    }
}
