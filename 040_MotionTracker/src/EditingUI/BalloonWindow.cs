/*
 * Shows balloon content in its own top-level window that follows a host BalloonTip. On loading, it
 * attaches to the host's owner window. It listens for owner moves, resizes and state changes, and
 * for host size and layout changes, and it starts an optional timeout. Each of these events reruns
 * the placement routine. On unloading, it removes the handlers and stops the timer. The window
 * closes on the timeout, the Close command or the host unloading, and only the command path calls
 * the host's AfterCloseBalloon hook.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using SelleVan.Common;

namespace MotionTracker.EditingUI
{
    public class BalloonWindow : Window
    {
        /// <summary>
        /// The tip that created this window; it supplies the style, content, offsets, placement,
        /// timeout and clipping element.
        /// </summary>
        private BalloonTip hostingControl;
        /// <summary>
        /// Set only when the host's Timeout is nonzero; null otherwise.
        /// </summary>
        private DispatcherTimer timeoutTimer;

        /// <summary>
        /// A host is required up front because the style, data context and later placement all read
        /// from it. DataContext is the host, so bindings in the window style resolve against the
        /// tip's properties. Raising ApplicationCommands.Close inside the window closes it.
        /// </summary>
        public BalloonWindow(BalloonTip hostingControl)
        {       
            if (hostingControl == null)
            {
                throw new ArgumentNullException("hostingControl");
            }
            
            this.hostingControl = hostingControl;

            Loaded += self_Loaded;
            Unloaded += (self_Unloaded);
           
            DataContext = hostingControl;
            Style = hostingControl.WindowStyle;
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, close_Executed));
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Owner is the window that contains the host; it is used for activation and for the
            // event subscriptions below.
            Owner = GetWindow(hostingControl);
            if (Owner == null) // balloon control isnt in window yet, doh...
                return;

            try
            {
                // Hands activation back to the owner after the balloon appears; a Win32 failure
                // here is only traced.
                Owner.Activate(); 
            }
            catch (Win32Exception ex)
            {
                Trace.TraceWarning("{0}", ex);
            }

            Owner.StateChanged += (Owner_StateChanged);
            Owner.LocationChanged += (Owner_LocationChanged);
            Owner.SizeChanged += (Owner_SizeChanged);

            // Host handlers are attached only when an owner was found.
            hostingControl.SizeChanged += (hostingControl_SizeChanged);
            hostingControl.LayoutUpdated += (hostingControl_LayoutUpdated);
            hostingControl.Unloaded += (hostingControl_Unloaded);

            // A zero timeout leaves the timer null, so the balloon stays open until it is closed
            // some other way. This DispatcherTimer constructor starts the timer immediately, at
            // idle priority.
            if (hostingControl.Timeout != TimeSpan.Zero)
                timeoutTimer = new DispatcherTimer(hostingControl.Timeout, DispatcherPriority.ApplicationIdle, (timeoutTimer_Tick), Dispatcher.CurrentDispatcher);
            
            // The first placement runs only after all the handlers are wired.
            UpdatePosition();
        }

        /// <summary>
        /// Closing here leads to this window's Unloaded handler, which detaches from the host.
        /// </summary>
        private void hostingControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Undoes the subscriptions made during loading, so a closed window no longer reacts to
        /// host or owner events. If loading returned early, removing handlers that were never
        /// attached has no effect.
        /// </summary>
        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            if (Owner != null)
            {
                Owner.LocationChanged -= (Owner_LocationChanged);
                Owner.SizeChanged -= (Owner_SizeChanged);
                Owner.StateChanged -= (Owner_StateChanged);
                Owner = null;
            }
            if (timeoutTimer != null)
            {
                timeoutTimer.Stop();
                timeoutTimer = null;
            }
            
            hostingControl.Unloaded -= (hostingControl_Unloaded);
            hostingControl.SizeChanged -= (hostingControl_SizeChanged);
            hostingControl.LayoutUpdated -= (hostingControl_LayoutUpdated);
        }

        /// <summary>
        /// The timer is not stopped here; closing leads to the Unloaded handler, which stops it.
        /// </summary>
        private void timeoutTimer_Tick(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Only this path runs AfterCloseBalloon; a timeout or a host unload closes the window
        /// without calling the hook.
        /// </summary>
        private void close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
            hostingControl.AfterCloseBalloon();
        }

        /// <summary>
        /// Input on the balloon hands activation back to the owner, so the main window stays
        /// active.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (Owner != null)
                Owner.Activate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (Owner != null)
                Owner.Activate();
        }

        /// <summary>
        /// Any layout pass raises this, so placement reruns often.
        /// </summary>
        private void hostingControl_LayoutUpdated(object sender, EventArgs e)
        {
            UpdatePosition();
        }

        private void Owner_StateChanged(object sender, EventArgs e)
        {
            UpdatePosition();
        }

        private void Owner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePosition();
        }

        private void Owner_LocationChanged(object sender, EventArgs e)
        {
            UpdatePosition();
        }

        private void hostingControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdatePosition();
        }

        /// <summary>
        /// The window's own size feeds the right, bottom and side placements, so a size change
        /// reruns placement.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            UpdatePosition();
        }

        /// <summary>
        /// Anchors to the host centre, or to an edge picked by the sign of an offset, then places
        /// the arrow corner there, or for Left and Right the middle of that side; None, with no
        /// arrow, is placed as TopLeft.
        /// </summary>
        private void UpdatePosition()
        {
            // PointToScreen needs the host connected to a presentation source, so an invisible
            // host is skipped and the window keeps its last position.
            if (!hostingControl.IsVisible)
                return;

            // The anchor starts at the host centre. A positive horizontal offset moves it to the
            // left edge and a negative one to the right edge. A positive vertical offset moves it
            // to the bottom and a negative one to the top. For a 200 by 40 host with
            // HorizontalOffset 10 and VerticalOffset -5, the anchor is (0, 0).
            Point hostCenter = new Point(hostingControl.ActualWidth / 2, hostingControl.ActualHeight / 2);

            if (hostingControl.HorizontalOffset > 0)
                hostCenter.X = 0;
            if (hostingControl.HorizontalOffset < 0)
                hostCenter.X = hostingControl.ActualWidth;
            if (hostingControl.VerticalOffset > 0)
                hostCenter.Y = hostingControl.ActualHeight;
            if (hostingControl.VerticalOffset < 0)
                hostCenter.Y = 0;

            // PointToScreen returns device pixels; the point passes through
            // NativeMethods.ConvertPixelToDIU before it is used for Left and Top.
            Point pos = NativeMethods.ConvertPixelToDIU(hostingControl.PointToScreen(hostCenter));

            double top = 0;
            double left = 0;

            // Right and bottom placements subtract the window's width or height so that corner
            // sits on the anchor. The horizontal offset is added and the vertical offset
            // subtracted. Example for TopRight with anchor X 500, width 300, HorizontalArrowOffset
            // 20 and HorizontalOffset 0: left = 500 - 300 - 20 + 0 = 180.
            switch (hostingControl.ArrowPlacement)
            {
                case BalloonTipArrowPlacement.None:
                case BalloonTipArrowPlacement.TopLeft:
                top = pos.Y - hostingControl.VerticalOffset;
                left = pos.X - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;

                case BalloonTipArrowPlacement.TopRight:
                top = pos.Y - hostingControl.VerticalOffset;
                left = pos.X - ActualWidth - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;

                case BalloonTipArrowPlacement.BottomLeft:
                top = pos.Y - ActualHeight - hostingControl.VerticalOffset;
                left = pos.X - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;

                case BalloonTipArrowPlacement.BottomRight:
                top = pos.Y - ActualHeight - hostingControl.VerticalOffset;
                left = pos.X - ActualWidth - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;

                // Left and Right centre the window vertically on the anchor and ignore
                // HorizontalArrowOffset.
                case BalloonTipArrowPlacement.Left:
                top = pos.Y - ActualHeight / 2 - hostingControl.VerticalOffset;
                left = pos.X + hostingControl.HorizontalOffset;
                    break;

                case BalloonTipArrowPlacement.Right:
                top = pos.Y - ActualHeight / 2 - hostingControl.VerticalOffset;
                left = pos.X - ActualWidth + hostingControl.HorizontalOffset;
                    break;
            }

            // Clamps the window inside the clipping element's screen rectangle. Example: with the
            // clip spanning X 0 to 800, a width of 300 and left 600, min(600, 500) = 500, then
            // max(0, 500) = 500. If the window is wider than the clip, Max wins and the window
            // aligns to the clip's left edge.
            FrameworkElement clippingElement = hostingControl.ClippingElement;
            if (clippingElement != null)
            {
                Point clipTopLeft = NativeMethods.ConvertPixelToDIU(clippingElement.PointToScreen(new Point(0, 0)));
                Point clipBottomRight = NativeMethods.ConvertPixelToDIU(clippingElement.PointToScreen(new Point(clippingElement.ActualWidth, clippingElement.ActualHeight)));
                left = Math.Max(clipTopLeft.X, Math.Min(left, clipBottomRight.X - ActualWidth));
                top = Math.Max(clipTopLeft.Y, Math.Min(top, clipBottomRight.Y - ActualHeight));
            }

            Left = left;
            Top = top;
        }
    }


}
