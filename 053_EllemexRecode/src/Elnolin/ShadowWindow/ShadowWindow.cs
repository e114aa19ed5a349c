using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Elnolin.ShadowWindow
{
    /// <summary>
    /// A borderless, click-through window that lies behind a target window and draws its drop
    /// shadow; it follows the target's place, size and state.
    /// </summary>
    public class ShadowWindow : Window
    {
        private const double ShadowSize = 10;
        private Window _target;

        public ShadowWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            ShowActivated = false;
            IsHitTestVisible = false;
            Content = new System.Windows.Controls.Border
            {
                Margin = new Thickness(ShadowSize),
                Background = Brushes.White,
                Effect = new DropShadowEffect { BlurRadius = ShadowSize, ShadowDepth = 0, Opacity = 0.5 }
            };
        }

        /// <summary>
        /// Shows the shadow behind target and keeps it there until the target closes.
        /// </summary>
        public void Show(Window target)
        {
            _target = target;
            Owner = target;
            target.LocationChanged += Target_Changed;
            target.SizeChanged += Target_Changed;
            target.StateChanged += Target_Changed;
            target.IsVisibleChanged += (sender, e) => Follow();
            target.Closed += Target_Closed;
            Follow();
            Show();
            target.Activate();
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
            Left = _target.Left - ShadowSize;
            Top = _target.Top - ShadowSize;
            Width = _target.ActualWidth + 2 * ShadowSize;
            Height = _target.ActualHeight + 2 * ShadowSize;
            Visibility = _target.IsVisible && _target.WindowState == WindowState.Normal ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
