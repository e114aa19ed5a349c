/*
 * Hosts a BalloonTip in its own window and keeps that window placed next to the tip on screen. The
 * tip is both data context and source of the window style, and at load time the window takes the
 * tip's enclosing window as owner and subscribes to the owner's move, resize and state events and
 * to the host's size, layout and unload events. Each of those events, plus the balloon's own
 * resize, calls UpdatePosition, which picks an anchor on the host, applies the arrow placement and
 * offsets, and optionally clamps to a clipping element. A nonzero Timeout or the Close command
 * closes the window, and unloading removes every subscription.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Controls;
using Ellemex.Duplicate.Helper;

namespace Ellemex.Duplicate.Controls
{
    /// <summary>
    /// Represents the Window that hosts a BalloonTip control.
    /// </summary>
    public class BalloonWindow : Window
    {
        /// <summary>
        /// The tip this window belongs to; it supplies style, offsets, placement, timeout and
        /// clipping element, and is never null after construction.
        /// </summary>
        private BalloonTip hostingControl;

        DispatcherTimer timeoutTimer;

        public BalloonWindow(BalloonTip hostingControl)
        {
            // Rejected because every handler and UpdatePosition dereference the host without
            // checking.
            if (hostingControl == null)
                throw new ArgumentNullException("hostingControl");

            this.hostingControl = hostingControl;

            this.Loaded += new RoutedEventHandler(self_Loaded);
            this.Unloaded += new RoutedEventHandler(self_Unloaded);

            // Bindings in the window style resolve against the BalloonTip; WindowStyle is read
            // only here, so later changes to it don't restyle an open window.
            this.DataContext = hostingControl;
            this.Style = hostingControl.WindowStyle;

            // Routes ApplicationCommands.Close, for example from a close button in the style, to
            // close_Executed.
            this.CommandBindings.Add(
                new CommandBinding(ApplicationCommands.Close, new ExecutedRoutedEventHandler(close_Executed)));

        }

        #region Event Handling

        /// <summary>
        /// The owner is found at load time; when the host sits in no window this returns early, so
        /// no timer starts and no position is computed.
        /// </summary>
        void self_Loaded(object sender, RoutedEventArgs e)
        {
            // Get the parent window for this control
            this.Owner = Window.GetWindow(this.hostingControl);

            // If the parent window cannot be found, don't bother
            // hooking into any window events.
            if (this.Owner == null)
                return;

            // Make sure parent window is activated, or else balloon tip may appear at the wrong position.
            try
            {
                this.Owner.Activate();
            }
            catch (Win32Exception ex)
            {
                // A failed activation is only logged, so hooking events and positioning still go
                // ahead.
                Trace.TraceWarning(ex.ToString());
            }
            // Every handler hooked below calls UpdatePosition, so the balloon follows the owner
            // and host as they move, resize or change state.
            this.Owner.StateChanged += new EventHandler(Owner_StateChanged);
            this.Owner.LocationChanged += new EventHandler(Owner_LocationChanged);
            this.Owner.SizeChanged += new SizeChangedEventHandler(Owner_SizeChanged);

            this.hostingControl.SizeChanged += new SizeChangedEventHandler(hostingControl_SizeChanged);
            this.hostingControl.LayoutUpdated += new EventHandler(hostingControl_LayoutUpdated);

            // Closing together with the host keeps the balloon from outliving the control it
            // points at.
            this.hostingControl.Unloaded += new RoutedEventHandler(hostingControl_Unloaded);

            // validate whether this window should be timed or not
            if (this.hostingControl.Timeout != TimeSpan.Zero)
            {
                // This constructor overload starts the timer at once; the first tick closes the
                // window, whose unload then stops the timer.
                this.timeoutTimer = new DispatcherTimer(
                    this.hostingControl.Timeout,
                    DispatcherPriority.ApplicationIdle,
                    new EventHandler(this.timeoutTimer_Tick), Dispatcher.CurrentDispatcher);
            }

            // Places the window once now, before any owner or host event has fired.
            this.UpdatePosition();
        }

        void hostingControl_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        void self_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.Owner != null)
            {
                // Removing with a new delegate works because delegates compare equal by target and
                // method; left attached, the owner would keep calling into a closed window.
                this.Owner.LocationChanged -= new EventHandler(Owner_LocationChanged);
                this.Owner.SizeChanged -= new SizeChangedEventHandler(Owner_SizeChanged);
                this.Owner.StateChanged -= new EventHandler(Owner_StateChanged);
                this.Owner = null;
            }

            if (this.timeoutTimer != null)
            {
                this.timeoutTimer.Stop();
                this.timeoutTimer = null;
            }

            this.hostingControl.Unloaded -= new RoutedEventHandler(hostingControl_Unloaded);
            this.hostingControl.SizeChanged -= new SizeChangedEventHandler(hostingControl_SizeChanged);
            this.hostingControl.LayoutUpdated -= new EventHandler(hostingControl_LayoutUpdated);
        }

        private void timeoutTimer_Tick(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// When the Close command is executed, close the balloon tip.
        /// </summary>
        private void close_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Closing first raises Unloaded, where the host clears IsBalloonVisible and drops this
            // window; then the show setting is switched off and saved, so IsShowBalloonTip refuses
            // later show requests.
            this.Close();
            this.hostingControl.CloseBalloonTip();

            // Save the property CloseBalloonTip
            UserConfigValidation.SafeSave();
        }

        /// <summary>
        /// A click or key press in the balloon hands activation back to the owner window.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (this.Owner != null)
            {
                this.Owner.Activate();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (this.Owner != null)
            {
                this.Owner.Activate();
            }
        }

        void hostingControl_LayoutUpdated(object sender, EventArgs e)
        {
            this.UpdatePosition();
        }
        void Owner_StateChanged(object sender, EventArgs e)
        {
            this.UpdatePosition();
        }

        void Owner_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdatePosition();
        }

        void Owner_LocationChanged(object sender, EventArgs e)
        {
            this.UpdatePosition();
        }

        void hostingControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.UpdatePosition();
        }

        #endregion

        /// <summary>
        /// Called when the size of this window changes.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            // Returns before PointToScreen while the host is hidden; the window keeps its last
            // position.
            if (hostingControl.IsVisible == false)
            {
                return;
            }
            // Get the hosting control's halfway point
            Point point = new Point(this.hostingControl.ActualWidth / 2,
                this.hostingControl.ActualHeight / 2);

            // The anchor starts at the host's centre; positive HorizontalOffset moves it to the
            // left edge, negative to the right edge, positive VerticalOffset to the bottom and
            // negative to the top. Example: a 200×40 host with HorizontalOffset 10 and
            // VerticalOffset -5 anchors at (0, 0).
            if (this.hostingControl.HorizontalOffset > 0)
                point.X = 0;
            if (this.hostingControl.HorizontalOffset < 0)
                point.X = this.hostingControl.ActualWidth;

            if (this.hostingControl.VerticalOffset > 0)
                point.Y = this.hostingControl.ActualHeight;
            if (this.hostingControl.VerticalOffset < 0)
                point.Y = 0;

            Point topLeft = NativeMethods.ConvertPixelToDIU(this.hostingControl.PointToScreen(point));
            double top = 0, left = 0;

            // Use the middle of the HostingControl as a reference point, and
            // then align the balloon window relative to that point.
            switch (this.hostingControl.ArrowPlacement)
            {
                // Top placements put the balloon below the anchor; Bottom placements subtract the
                // balloon height so it sits above. Right placements subtract the balloon width.
                // Left and Right centre the balloon's side on the anchor; None, with no arrow, is
                // placed as TopLeft.
                case BalloonTipArrowPlacement.None:
                case BalloonTipArrowPlacement.TopLeft:
                    top = topLeft.Y - this.hostingControl.VerticalOffset;
                    left = topLeft.X +
                        this.hostingControl.HorizontalOffset
                        - this.hostingControl.HorizontalArrowOffset;
                    break;
                // Example: anchor at (600, 320), balloon 150 wide, HorizontalOffset 0,
                // HorizontalArrowOffset 20, VerticalOffset 0 gives top 320 and left 600 - 150 + 0
                // - 20 = 430.
                case BalloonTipArrowPlacement.TopRight:
                    top = topLeft.Y - this.hostingControl.VerticalOffset;
                    left = topLeft.X -
                        this.ActualWidth +
                        this.hostingControl.HorizontalOffset -
                        this.hostingControl.HorizontalArrowOffset;
                    break;
                case BalloonTipArrowPlacement.BottomLeft:
                    top = topLeft.Y - this.ActualHeight -
                        this.hostingControl.VerticalOffset;
                    left = topLeft.X +
                        this.hostingControl.HorizontalOffset -
                        this.hostingControl.HorizontalArrowOffset;
                    break;
                case BalloonTipArrowPlacement.BottomRight:
                    top = topLeft.Y - this.ActualHeight -
                        this.hostingControl.VerticalOffset;

                    left = topLeft.X -
                        this.ActualWidth +
                        this.hostingControl.HorizontalOffset -
                        this.hostingControl.HorizontalArrowOffset;
                    break;
                case BalloonTipArrowPlacement.Left:
                    top = topLeft.Y - this.ActualHeight / 2 -
                        this.hostingControl.VerticalOffset;
                    left = topLeft.X + this.hostingControl.HorizontalOffset;
                    break;
                case BalloonTipArrowPlacement.Right:
                    top = topLeft.Y - this.ActualHeight / 2 -
                        this.hostingControl.VerticalOffset;
                    left = topLeft.X - this.ActualWidth +
                        this.hostingControl.HorizontalOffset;
                    break;
                // Any other placement value leaves top and left at 0.
                default:
                    break;
            }

            var clippingElement = this.hostingControl.ClippingElement;
            if (clippingElement != null)
            {
                // These corners are converted from device pixels, like the anchor point above.
                var rectTopLeft = NativeMethods.ConvertPixelToDIU(clippingElement.PointToScreen(new Point(0, 0)));
                var rectBottomRight = NativeMethods.ConvertPixelToDIU(clippingElement.PointToScreen(new Point(clippingElement.ActualWidth, clippingElement.ActualHeight)));
                // Max is applied after Min, so a balloon wider than the clipping element is pinned
                // to its left edge; with a clip spanning 0 to 800 and a 150-wide balloon, left 700
                // becomes 650 and -20 becomes 0.
                left = Math.Max(rectTopLeft.X, Math.Min(left, rectBottomRight.X - this.ActualWidth));
                top = Math.Max(rectTopLeft.Y, Math.Min(top, rectBottomRight.Y - this.ActualHeight));
            }

            // Set the window's location, relative to the control.
            this.Left = left;
            this.Top = top;
        }
    }
}
