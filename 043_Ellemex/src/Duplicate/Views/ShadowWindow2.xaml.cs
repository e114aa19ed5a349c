/*
 * A window laid over another window to shade it. Show(target) makes the target its owner, hooks
 * the target's move, size and close events, and copies the target's bounds through Follow. Closing
 * the window unhooks those events.
 */
using System;
using System.Windows;

namespace Ellemex.Duplicate.Views
{
    /// <summary>
    /// Shades the target window while a dialog runs over it: it covers the target's client area
    /// and closes with it.
    /// </summary>
    public partial class ShadowWindow2
    {
        private Window targetWindow;

        public ShadowWindow2()
        {
            InitializeComponent();
        }

        public void Show(Window target)
        {
            targetWindow = target;
            // An owner that is already set is kept, and the window never becomes its own owner. An
            // owned window stays above its owner and is minimized with it.
            if (Owner == null && target != this)
            {
                Owner = target;
            }
            target.LocationChanged += Target_Changed;
            target.SizeChanged += Target_Changed;
            target.Closed += Target_Closed;
            Follow();
            Show();
        }

        protected override void OnClosed(EventArgs e)
        {
            if (targetWindow != null)
            {
                targetWindow.LocationChanged -= Target_Changed;
                targetWindow.SizeChanged -= Target_Changed;
                targetWindow.Closed -= Target_Closed;
            }
            base.OnClosed(e);
        }

        private void Target_Changed(object sender, EventArgs e)
        {
            Follow();
        }

        private void Target_Closed(object sender, EventArgs e)
        {
            Close();
        }

        private void Follow()
        {
            // A maximized target is matched by maximizing this window instead of copying bounds.
            // Otherwise the window returns to Normal so that the copied Left, Top, Width and
            // Height take effect.
            if (targetWindow.WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Maximized;
                return;
            }
            WindowState = WindowState.Normal;
            Left = targetWindow.Left;
            Top = targetWindow.Top;
            Width = targetWindow.ActualWidth;
            Height = targetWindow.ActualHeight;
        }
    }
}
