/*
 * Implements the top-level window that shows a BalloonTip's content, using the tip as its
 * DataContext and the tip's WindowStyle as its style. On load it takes the tip's containing window
 * as owner, subscribes to owner and tip movement, size and layout events, starts an optional close
 * timer and places itself. On unload it removes those handlers and stops the timer. UpdatePosition
 * converts an anchor on the tip to screen units, offsets the window by arrow placement and
 * offsets, then clamps it into the clipping element. The window closes on timeout, a left click,
 * the Close command or the tip unloading.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Input;
using SelleVan.Common;

namespace SelleVan.EditingUI.UICommon
{
    public class BalloonWindow : Window
    {
        public BalloonWindow(BalloonTip hostingControl)
        {
            if (hostingControl == null)
                throw new ArgumentNullException("hostingControl");

            this.hostingControl = hostingControl;

            Loaded += self_Loaded;
            Unloaded += self_Unloaded;

            DataContext = hostingControl;
            // The style is read only here, so later changes to the tip's WindowStyle do not reach
            // an existing window.
            Style = hostingControl.WindowStyle;

            ShowInTaskbar = false;

            // Lets content in the style invoke ApplicationCommands.Close to dismiss the balloon.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, close_Executed));
        }

        private BalloonTip hostingControl;
        private DispatcherTimer timeoutTimer;

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            // The owner is the window that contains the tip; if there is none, nothing is
            // subscribed, no timer starts and no position is computed.
            Owner = GetWindow(hostingControl);
            if (Owner == null)
                return;

            try
            {
                // Activation failures are logged as warnings and do not stop setup.
                Owner.Activate();
            }
            catch (Win32Exception ex)
            {
                Trace.TraceWarning("{0}", ex);
            }

            Owner.StateChanged += Owner_StateChanged;
            Owner.LocationChanged += Owner_LocationChanged;
            Owner.SizeChanged += Owner_SizeChanged;

            hostingControl.SizeChanged += hostingControl_SizeChanged;
            hostingControl.LayoutUpdated += hostingControl_LayoutUpdated;
            hostingControl.Unloaded += hostingControl_Unloaded;

            MouseLeftButtonDown += balloon_MouseLeftButtonDown;

            if (hostingControl.Timeout != TimeSpan.Zero)
            {
                // This DispatcherTimer constructor starts the timer at once, and the first tick
                // closes the window, so it acts as a one-shot timeout.
                timeoutTimer = new DispatcherTimer(hostingControl.Timeout, DispatcherPriority.ApplicationIdle,
                    timeoutTimer_Tick, Dispatcher.CurrentDispatcher);
            }

            UpdatePosition();
        }

        private void hostingControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            // The same set of handlers that Loaded added is removed here. Removing handlers that
            // were never attached, as when Loaded returned early, has no effect.
            if (Owner != null)
            {
                Owner.LocationChanged -= Owner_LocationChanged;
                Owner.SizeChanged -= Owner_SizeChanged;
                Owner.StateChanged -= Owner_StateChanged;
                Owner = null;
            }

            if (timeoutTimer != null)
            {
                timeoutTimer.Stop();
                timeoutTimer = null;
            }

            hostingControl.Unloaded -= hostingControl_Unloaded;
            hostingControl.SizeChanged -= hostingControl_SizeChanged;
            hostingControl.LayoutUpdated -= hostingControl_LayoutUpdated;
            MouseLeftButtonDown -= balloon_MouseLeftButtonDown;
        }

        private void timeoutTimer_Tick(object sender, EventArgs e)
        {
            Close();
        }

        private void close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        private void balloon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// After a mouse press or key press on the balloon, activation is handed back to the owner
        /// so the owner keeps focus.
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
        /// LayoutUpdated fires after any layout pass, so the balloon follows the tip when something
        /// else moves it.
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
        /// The window's own size enters the placement arithmetic, so the window is placed again
        /// once rendering gives it an actual size.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            UpdatePosition();
        }

        /// <summary>
        /// Returns early while the tip is not visible, leaving the balloon where it was.
        /// </summary>
        private void UpdatePosition()
        {
            if (!hostingControl.IsVisible)
            {
                return;
            }

            var hostingCenter = new System.Windows.Point(hostingControl.ActualWidth / 2, hostingControl.ActualHeight / 2);

            // The anchor starts at the tip's centre and moves to an edge by the sign of each
            // offset. A positive horizontal offset uses the left edge and a negative one the
            // right; a positive vertical offset uses the bottom and a negative one the top. For
            // example, a 100 by 40 tip with HorizontalOffset 10 and VerticalOffset 0 anchors at
            // (0, 20).
            if (hostingControl.HorizontalOffset > 0)
            {
                hostingCenter.X = 0;
            }

            if (hostingControl.HorizontalOffset < 0)
            {
                hostingCenter.X = hostingControl.ActualWidth;
            }

            if (hostingControl.VerticalOffset > 0)
            {
                hostingCenter.Y = hostingControl.ActualHeight;
            }

            if (hostingControl.VerticalOffset < 0)
            {
                hostingCenter.Y = 0;
            }

            // PointToScreen returns device pixels, which are converted before being combined with
            // the window's Left, Top and size.
            var center = NativeMethods.ConvertPixelToDIU(hostingControl.PointToScreen(hostingCenter));

            double top = 0;
            double left = 0;

            switch (hostingControl.ArrowPlacement)
            {
                // Placement names where the arrow sits on the balloon: Bottom variants lift the
                // balloon by its own height, Right variants shift it left by its own width, and Left
                // and Right centre the balloon's side on the anchor; None, with no arrow, is placed
                // as TopLeft. E.g. centre X 500, width 200, arrow offset 20, offset 0 gives TopRight
                // left 280.
                case BalloonTipArrowPlacement.None:
                case BalloonTipArrowPlacement.TopLeft:
                    top = center.Y - hostingControl.VerticalOffset;
                    left = center.X - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.TopRight:
                    top = center.Y - hostingControl.VerticalOffset;
                    left = center.X - ActualWidth - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.BottomLeft:
                    top = center.Y - ActualHeight - hostingControl.VerticalOffset;
                    left = center.X - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.BottomRight:
                    top = center.Y - ActualHeight - hostingControl.VerticalOffset;
                    left = center.X - ActualWidth - hostingControl.HorizontalArrowOffset + hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.Left:
                    top = center.Y - ActualHeight / 2 - hostingControl.VerticalOffset;
                    left = center.X + hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.Right:
                    top = center.Y - ActualHeight / 2 - hostingControl.VerticalOffset;
                    left = center.X - ActualWidth + hostingControl.HorizontalOffset;
                    break;
            }

            var clippingElement = hostingControl.ClippingElement;
            // Without a clipping element, the computed position is used as it is.
            if (clippingElement != null)
            {
                var clippingTopLeft = NativeMethods.ConvertPixelToDIU(clippingElement.PointToScreen(new System.Windows.Point(0, 0)));
                var clippingBottomRight = NativeMethods.ConvertPixelToDIU(clippingElement.PointToScreen(
                    new System.Windows.Point(clippingElement.ActualWidth, clippingElement.ActualHeight)));

                // Clamps the balloon inside the clipping element's screen bounds, the top-left
                // winning if the balloon is larger; these bounds are converted from device pixels
                // like the anchor point.
                left = Math.Max(clippingTopLeft.X, Math.Min(left, clippingBottomRight.X - ActualWidth));
                top = Math.Max(clippingTopLeft.Y, Math.Min(top, clippingBottomRight.Y - ActualHeight));
            }

            Left = left;
            Top = top;
        }
    }
}
