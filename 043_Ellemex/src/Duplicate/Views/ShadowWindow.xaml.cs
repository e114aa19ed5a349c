/*
 * A helper window that draws the drop shadow of another window. Show(target) hooks the target's
 * move, size, state and close events, and each of these runs Follow again to copy the target's
 * bounds, widened by the LayoutRoot margin. Activation is handed back to the target, and closing
 * the shadow unhooks the events.
 */
using System;
using System.Windows;

namespace Ellemex.Duplicate.Views
{
    /// <summary>
    /// Draws a shadow around the target window: it follows the target's place, size and state,
    /// stays just behind it and closes with it.
    /// </summary>
    public partial class ShadowWindow
    {
        private Window targetWindow;

        public ShadowWindow()
        {
            InitializeComponent();
        }

        public Thickness ShadowThickness
        {
            // The margin of LayoutRoot in the XAML sets how far the shadow reaches past each edge
            // of the target.
            get { return LayoutRoot.Margin; }
        }

        public void Show(Window target)
        {
            targetWindow = target;
            target.LocationChanged += Target_Changed;
            target.SizeChanged += Target_Changed;
            target.StateChanged += Target_Changed;
            target.Closed += Target_Closed;
            Follow();
            Show();
            // Showing the shadow would leave it active, so the target is activated afterwards to
            // keep it focused and in front.
            target.Activate();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // A click on the shadow activates the target instead.
            targetWindow?.Activate();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Unhooking the events lets the target drop its references to the closed shadow.
            if (targetWindow != null)
            {
                targetWindow.LocationChanged -= Target_Changed;
                targetWindow.SizeChanged -= Target_Changed;
                targetWindow.StateChanged -= Target_Changed;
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
            // The shadow is shown only in the Normal state, so a minimized or maximized target
            // hides it. Example: a target at (100, 50), 800 by 600, with a margin of 10 on every
            // side gives a shadow at (90, 40), 820 by 620.
            Visibility = targetWindow.WindowState == WindowState.Normal ? Visibility.Visible : Visibility.Hidden;
            Left = targetWindow.Left - ShadowThickness.Left;
            Top = targetWindow.Top - ShadowThickness.Top;
            Width = targetWindow.ActualWidth + ShadowThickness.Left + ShadowThickness.Right;
            Height = targetWindow.ActualHeight + ShadowThickness.Top + ShadowThickness.Bottom;
        }
    }
}
