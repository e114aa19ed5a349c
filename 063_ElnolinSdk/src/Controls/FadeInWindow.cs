/*
 * Shows a transparent child window when the user moves the mouse over the owner, presses a key or
 * turns the wheel, and hides it again after three idle seconds. ShowWindow fades the window in
 * when the idle timer is stopped; otherwise it restarts the timer to extend the visible time.
 * Fade-in completion starts the timer and restores focus taken away on hiding. A timer tick hides
 * the window only when CanHide allows, recording the cursor position and hiding the mouse cursor
 * after the fade-out. Without AllowsTransparency, Visibility is switched instead of running the
 * storyboards.
 */
namespace Elnolin.Sdk.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    using Elnolin.Sdk.Extensions;
    using Elnolin.Sdk.Helper;

    /// <summary>
    /// A child window which is initially transparaent and fades in on first mouse move. Once
    /// it has faded out it also hides the mouse cursor.
    /// </summary>
    public class FadeInWindow : FadeInWindowBase
    {
        /// <summary>
        /// Element that held keyboard focus inside this window when it was hidden; it gets focus
        /// back, and is cleared, on the next fade-in.
        /// </summary>
        IInputElement focusedElement;
        /// <summary>
        /// Running means the window is shown; stopped means it is hidden or hiding. ShowWindow uses
        /// this to choose between fading in and extending the visible time.
        /// </summary>
        private readonly DispatcherTimer idleTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
        private bool internalIsMouseOver;

        /// <summary>
        /// NaN marker meaning no position has been recorded yet; the first owner mouse move only
        /// records the cursor position.
        /// </summary>
        private static readonly Point noPos = new Point(double.NaN, double.NaN); 
        private Point lastMousePos = noPos;

        public FadeInWindow()
        {
            this.idleTimer.Tick += idleTimer_Tick;
            Loaded += this.self_Loaded;
            Unloaded += this.self_Unloaded;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if ((e != null) && this.IsAllowShowWindow(e.Key))
            {
                this.ShowWindow();
            }

            base.OnPreviewKeyDown(e);
        }

		protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
		{
			this.ShowWindow();

			base.OnPreviewMouseWheel(e);
		}

        /// <summary>
        /// This is set to true when the mouse looks to be moving directly over this window.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // owner_MouseMove clears this again, so it tells whether the latest mouse move was
            // seen by this window rather than by the owner.
            this.internalIsMouseOver = true;

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Derived classes should override this so as to supply information as to whether the window is wanted for some other reason.
        /// </summary>
        protected virtual bool CanHide
        {
            get { return !this.internalIsMouseOver && !MouseCursorFader.IsContextMenuOpen; }
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            this.FadeInStoryboard.Completed += this.fadeInStoryboard_Completed;
            this.FadeoutStoryboard.Completed += this.fadeoutStoryboard_Completed;

            this.idleTimer.Stop();
            this.idleTimer.Start();

            if (this.Owner != null)
            {
                this.Owner.MouseMove += this.owner_MouseMove;
                this.Owner.PreviewKeyDown += this.owner_PreviewKeyDown;
            }
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            this.FadeInStoryboard.Completed -= this.fadeInStoryboard_Completed;
            this.FadeoutStoryboard.Completed -= this.fadeoutStoryboard_Completed;

            if (this.Owner != null)
            {
                this.Owner.MouseMove -= this.owner_MouseMove;
                this.Owner.PreviewKeyDown -= this.owner_PreviewKeyDown;
            }
        }

        private void owner_MouseMove(object sender, MouseEventArgs e)
        {
            this.internalIsMouseOver = false;
            var pos = NativeMethods.GetCursorPos();
            // Shows the window only if the screen cursor really moved since the last recorded
            // position. The idle tick also records it on hiding, so a move event without cursor
            // motion does not bring the window back.
            if (!Point.Equals(pos, lastMousePos) && !Point.Equals(this.lastMousePos, FadeInWindow.noPos))
            {
                this.ShowWindow();
            }

            this.lastMousePos = pos;
        }

        private void owner_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!e.Handled)
            {
                // Unhandled keys in the owner go through this window's key logic, so they also
                // show the window.
                this.OnPreviewKeyDown(e);
            }
        }

        private void ShowWindow()
        {
            // Showing is suppressed while the owner's context menu is open.
            if ((this.Owner?.ContextMenu != null) && this.Owner.ContextMenu.IsOpen)
            {
                return;
            }

            if (!this.idleTimer.IsEnabled)
            {
                if (!this.AllowsTransparency)
                {
                    this.Visibility = Visibility.Visible;
                    // The completion handler is called directly because no storyboard runs in this
                    // mode.
                    this.fadeInStoryboard_Completed(this, null);
                }
                else
                {
                    // Any running fade-out is stopped before fading in; Begin with true makes the
                    // storyboard controllable, so Stop can act on it.
                    this.FadeoutStoryboard.Stop(this);
                    this.FadeInStoryboard.Begin(this, true);
                }
            }
            else
            {
                this.idleTimer.Stop();
                this.idleTimer.Start();
            }
        }

        /// <summary>
        /// Called for all VK_KEYDOWN messages. Returns false if the key does not affect the
        /// window's visibility.
        /// </summary>
        /// <param name="key">The key code.</param>
        /// <returns>True if this key affects visibility of the user interface, false if not.</returns>
        protected virtual bool IsAllowShowWindow(Key key)
        {
            return true;
        }

        private void fadeInStoryboard_Completed(object sender, EventArgs e)
        {
            // Once we've faded in we set the timer.
            this.idleTimer.Stop();
            this.idleTimer.Start();

            this.RestoreFocus();

            // Cursor fading is turned off while the window is shown.
            MouseCursorFader.IsEnabled = false;
        }

        private void fadeoutStoryboard_Completed(object sender, EventArgs e)
        {
            // Once the window has disappeared, the cursor is purged from the screen.
            if (this.CanHideCursor)
            {
                MouseCursorFader.HideImmediately();
            }
        }

        private void idleTimer_Tick(object sender, EventArgs e)
        {
            // The timer is not stopped on Unloaded, so a tick after unloading stops it here.
            if (!this.IsLoaded)
            {
                this.idleTimer.Stop();
                return;
            }

            if (this.CanHide)
            {
                this.idleTimer.Stop();

                // Recorded so the next owner mouse move is compared against where the cursor was
                // when hiding.
                this.lastMousePos = NativeMethods.GetCursorPos();
                this.HideFocus();

                if (!this.AllowsTransparency)
                {
                    this.Visibility = Visibility.Collapsed;
                    this.fadeoutStoryboard_Completed(null, null);
                }
                else
                {
                    this.FadeoutStoryboard.Begin(this, true);
                }
            }
        }

        protected virtual void HideFocus()
        {
            IInputElement focused = Keyboard.FocusedElement;

            // The focused child is remembered for RestoreFocus. Focus then moves to the window
            // itself, with the child briefly unfocusable during that call.
            if ((focused != this) && this.IsKeyboardFocusWithin)
            {
                this.focusedElement = focused;
                focused.Focusable = false;
                this.Focus();
                focused.Focusable = true;
            }

            if (!this.AllowsTransparency)
            {
                // Without transparency the window collapses, so focus goes to the owner instead.
                this.Owner?.Focus();
            }
        }

        private void RestoreFocus()
        {
            if (this.focusedElement != null)
            {
                this.focusedElement.Focus();
                this.focusedElement = null;
            }
        }

        protected virtual bool CanHideCursor => true;
    }
}
