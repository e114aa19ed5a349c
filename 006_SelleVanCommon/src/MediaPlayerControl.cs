/*
 * Hosts a Windows Forms RenderControl inside WPF, whose native handle MFPlayer.MoveTo passes to
 * the engine for rendering. Mouse moves, presses and releases on that child do not reach WPF by
 * themselves, so each one is re-raised on the host as a WPF preview event followed by the matching
 * bubbling event. ToWpf maps the Forms button value to the WPF MouseButton those events carry.
 */
namespace SelleVan.Common
{
    /// <summary>
    /// a player control base on MFPlayer 
    /// </summary>
    public sealed class MediaPlayerControl : System.Windows.Forms.Integration.WindowsFormsHost
    {
        public MediaPlayerControl()
        {
            // MFPlayer binds the engine to this child's Handle.
            this.Child = new RenderControl();
            this.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(51, 51, 53));
            Child.MouseMove += new System.Windows.Forms.MouseEventHandler(Child_MouseMove);
            Child.MouseDown += new System.Windows.Forms.MouseEventHandler(Child_MouseDown);
            Child.MouseUp += new System.Windows.Forms.MouseEventHandler(Child_MouseUp);
        }

        private void Child_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Preview is raised before the bubbling event, matching WPF's own order. The Forms
            // coordinates in e are not carried over, and the timestamp is 0. These Button fields
            // are the routed events inherited from UIElement, so handlers on any ancestor receive
            // them.
            this.RaiseEvent(new System.Windows.Input.MouseEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0)
            {
                RoutedEvent = System.Windows.Controls.Button.PreviewMouseMoveEvent
            });
            this.RaiseEvent(new System.Windows.Input.MouseEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0)
            {
                RoutedEvent = System.Windows.Controls.Button.MouseMoveEvent
            });
        }

        private void Child_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Presses and releases with no button are dropped, so no WPF event is raised for them.
            if (e.Button == System.Windows.Forms.MouseButtons.None)
            {
                return;
            }
            // One mapped button is used for both the preview and the bubbling event.
            var wpfButton = e.Button.ToWpf();
            this.RaiseEvent(new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, wpfButton)
            {
                RoutedEvent = System.Windows.Controls.Button.PreviewMouseDownEvent
            });
            this.RaiseEvent(new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, wpfButton)
            {
                RoutedEvent = System.Windows.Controls.Button.MouseDownEvent
            });
        }

        private void Child_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.None)
            {
                return;
            }
            // Same mapping as for presses, so a Right release raises MouseUp with
            // MouseButton.Right.
            var wpfButton = e.Button.ToWpf();
            this.RaiseEvent(new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, wpfButton)
            {
                RoutedEvent = System.Windows.Controls.Button.PreviewMouseUpEvent
            });
            this.RaiseEvent(new System.Windows.Input.MouseButtonEventArgs(System.Windows.Input.Mouse.PrimaryDevice, 0, wpfButton)
            {
                RoutedEvent = System.Windows.Controls.Button.MouseUpEvent
            });
        }
    }

    public static class WindowsFormsExtensions
    {
        /// <summary>
        /// convert a Windows.Forms MouseButtons to WPF button
        /// </summary>
        /// <param name="inButton"></param>
        /// <returns></returns>
        public static System.Windows.Input.MouseButton ToWpf(this System.Windows.Forms.MouseButtons inButton)
        {
            // Left is the fallback, so any value matching no case, such as a combination of
            // several flags, maps to Left.
            var res = System.Windows.Input.MouseButton.Left;
            switch (inButton)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    res = System.Windows.Input.MouseButton.Left;
                    break;
                case System.Windows.Forms.MouseButtons.Right:
                    res = System.Windows.Input.MouseButton.Right;
                    break;
                case System.Windows.Forms.MouseButtons.Middle:
                    res = System.Windows.Input.MouseButton.Middle;
                    break;
                case System.Windows.Forms.MouseButtons.XButton1:
                    res = System.Windows.Input.MouseButton.XButton1;
                    break;
                case System.Windows.Forms.MouseButtons.XButton2:
                    res = System.Windows.Input.MouseButton.XButton2;
                    break;
            }
            return res;
        }
    }
}
