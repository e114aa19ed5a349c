/*
 * Shows a window whenever there is input and hides it again after three seconds of idle time. Key
 * presses, wheel turns and mouse moves on this window or its owner call ShowWindow, which either
 * starts the fade-in or restarts the idle timer. Each timer tick checks CanHide and, if it passes,
 * starts the fade-out. With AllowsTransparency off, the storyboards are skipped: Visibility is set
 * directly and the completion handlers are called by hand. Hiding saves the focused child element
 * and showing restores it, while the fade-in and fade-out also switch MouseCursorFader.
 */
using DrawingRectangle = System.Drawing.Rectangle;
using System;
using System.Windows;
using System.Windows.Controls;
using GlueHelper = System.Windows.DependencyObject;
using System.Windows.Input;
using InputKey = System.Windows.Input.Key;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using DispatcherTimer = System.Windows.Threading.DispatcherTimer;
using DorleRex.Helper;
using SysForms = System.Windows.Forms;

namespace DorleRex.View
{
    public class FadeInWindow :FadeInWindowBase

    {
        /// <summary>
        /// The timer runs only while the window is shown. ShowWindow reads IsEnabled to mean
        /// "currently visible", so the hiding path stops the timer before fading out.
        /// </summary>
        private DispatcherTimer idleTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(3) };
        private IInputElement focusedElement;
        /// <summary>
        /// NaN marks that no cursor position has been recorded yet. The static Point.Equals
        /// compares with Double.Equals, which treats NaN as equal to NaN, so the comparison with
        /// noPos works.
        /// </summary>
        private static readonly Point noPos = new Point(Double.NaN, Double.NaN);
        private Point lastMousePos = noPos;
        /// <summary>
        /// Set by moves over this window and cleared by moves over the owner, since a pointer over
        /// this window does not raise the owner's MouseMove.
        /// </summary>
        private bool internalIsMouseOver;
        public FadeInWindow()

        {
            idleTimer.Tick += idleTimer_Tick;
            Loaded += self_Loaded;
            Unloaded += self_Unloaded;
        }
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e != null && IsAllowShowWindow(e.Key))
            {
                ShowWindow();
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            ShowWindow();
            base.OnPreviewMouseWheel(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            internalIsMouseOver = true;
            base.OnMouseMove(e);
        }

        // Boolean flag to know when hide window
        protected virtual bool CanHide
        {
            get
            {
                return !internalIsMouseOver && !MouseCursorFader.IsContextMenuOpen;
            }
        }
        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            FadeInStoryboard.Completed += fadeInStoryboard_Completed;
            FadeoutStoryboard.Completed += fadeoutStoryboard_Completed;
            idleTimer.Stop();
            // Stopping and then starting restarts the three-second countdown from zero.
            idleTimer.Start();
            // Owner handlers are added only if an owner is already set when the window loads.
            if (Owner != null)
            {
                Owner.MouseMove += owner_MouseMove;
                Owner.PreviewKeyDown += owner_PreviewKeyDown;
            }
        }

        private void self_Unloaded(object sender, RoutedEventArgs e)
        {
            FadeInStoryboard.Completed -= fadeInStoryboard_Completed;
            FadeoutStoryboard.Completed -= fadeoutStoryboard_Completed;
            if (Owner != null)
            {
                Owner.MouseMove -= owner_MouseMove;
                Owner.PreviewKeyDown -= owner_PreviewKeyDown;
            }
        }

        private void owner_MouseMove(object sender, MouseEventArgs e)
        {
            internalIsMouseOver = false;
            var curPos = NativeMethods.GetCursorPos();
            // The first owner move after loading only records the position. After that, ShowWindow
            // runs only when the cursor has really moved, so a MouseMove raised with the pointer
            // still at the position recorded on hiding does not bring the window back.
            if (!Point.Equals(curPos, lastMousePos) && !Point.Equals(lastMousePos, noPos))
            {
                ShowWindow();
            }
            lastMousePos = curPos;
        }

        private void owner_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys already handled in the owner are not forwarded. The rest go through this
            // window's own preview handler, so a key pressed in the owner can show this window,
            // and the filters of derived classes still apply.
            if (!e.Handled)
            {
                OnPreviewKeyDown(e);
            }
        }
        /// <summary>
        /// 显示窗口和鼠标
        /// </summary>
        private void ShowWindow()
        {
            // While the owner's context menu is open, input neither shows the window nor resets
            // the timer.
            if (Owner?.ContextMenu != null && Owner.ContextMenu.IsOpen)
            {
                return;
            }
            // A stopped timer means the window is hidden or fading out, so it is shown. Otherwise
            // it is already visible and only the countdown restarts.
            if (!idleTimer.IsEnabled)
            {
                if (!AllowsTransparency)
                {
                    Visibility = Visibility.Visible;
                    fadeInStoryboard_Completed(this, null);
                }
                else
                {
                    // Stop only works on a storyboard begun as controllable, which Begin with true
                    // provides. Stopping the fade-out first keeps it from running at the same time
                    // as the fade-in.
                    FadeoutStoryboard.Stop(this);
                    FadeInStoryboard.Begin(this, true);
                }
            }
            else
            {
                idleTimer.Stop();
                idleTimer.Start();
            }
        }
        protected virtual bool IsAllowShowWindow(Key key)
        {
            return true;
        }
        private void fadeInStoryboard_Completed(object sender, EventArgs e)
        {
            // Once the window is fully shown, the countdown restarts and focus returns to the
            // element saved by HideFocus.
            idleTimer.Stop();
            idleTimer.Start();
            RestoreFocus();
            MouseCursorFader.IsEnabled = false;
        }
        /// <summary>
        /// 隐藏窗体
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fadeoutStoryboard_Completed(object sender, EventArgs e)
        {
            // Hides the pointer at once after the fade-out, unless a derived class turns
            // CanHideCursor off.
            if (CanHideCursor)
            {
                MouseCursorFader.HideImmediately();
            }
        }
        private void idleTimer_Tick(object sender, EventArgs e)
        {
            // Once unloaded, the window stops the timer so the ticks end. If CanHide is false, the
            // timer keeps running and the check repeats every three seconds.
            if (!IsLoaded)
            {
                idleTimer.Stop();
            }
            else if (CanHide)
            {
                idleTimer.Stop();
                // The cursor position at the moment of hiding becomes the baseline, so only a
                // later real move shows the window again.
                lastMousePos = NativeMethods.GetCursorPos();
                HideFocus();
                if (!AllowsTransparency)
                {
                    Visibility = Visibility.Hidden;
                    fadeoutStoryboard_Completed(null, null);
                }
                else
                {
                    FadeoutStoryboard.Begin(this, true);
                }
            }
        }
        /// <summary>
        /// 隐藏窗体控件
        /// </summary>
        protected virtual void HideFocus()
        {
            IInputElement focusedElement = Keyboard.FocusedElement;
            // Freeze focus inside current window
            if (focusedElement != this && IsKeyboardFocusWithin)
            {
                // The saved element is made non-focusable for a moment so that focusing the window
                // takes focus away from it. It is then made focusable again so RestoreFocus can
                // give focus back to it later.
                this.focusedElement = focusedElement;
                focusedElement.Focusable = false;
                // Give focus back to this window, since at this point the element is hidden
                this.Focus();
                // Restaure focusable
                focusedElement.Focusable = true;
            }
            if (!AllowsTransparency)
            {
                // if I'm not transparent, Owner should get focus.
                Owner?.Focus();
            }
        }
        /// <summary>
        /// 显示窗体控件
        /// </summary>
        private void RestoreFocus()
        {
            // Only one element is saved and it is cleared after use, so a second show without a
            // hide in between changes nothing.
            if (focusedElement != null)
            {
                focusedElement.Focus();
                focusedElement = null;
            }
        }
        /// <summary>
        /// 是否允许隐藏鼠标
        /// </summary>
        protected virtual bool CanHideCursor
        {
            get
            {
                return true;
            }
        }
    }
}
