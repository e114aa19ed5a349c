/*
 * Hosts a Windows Forms RenderControl inside WPF and makes its mouse activity visible to WPF code.
 * Mouse events raised by the hosted child do not travel through the WPF routed-event system. Each
 * child handler therefore re-raises them on the host, first as a tunneling Preview event and then
 * as the matching bubbling event. Button events that report no button are dropped, and the button
 * is mapped with ToWpf.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MouseButton = System.Windows.Input.MouseButton;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;

namespace DorleRex.Helper
{
    public sealed class MediaPlayerControl : System.Windows.Forms.Integration.WindowsFormsHost
    {
        public MediaPlayerControl()
        {
            Child = new RenderControl();

            // make background black in case there is some delay load video.
            this.Background = new SolidColorBrush(Colors.Black);

            Child.MouseMove += Child_MouseMove;
            Child.MouseDown += Child_MouseDown;
            Child.MouseUp += Child_MouseUp;
        }

        private void Child_MouseMove(object sender, MouseEventArgs e)
        {
            // Every move is forwarded with a zero timestamp, Preview first and then the bubbling
            // event, so WPF listeners on either route see it.
            this.RaiseEvent(new System.Windows.Input.MouseEventArgs(Mouse.PrimaryDevice, 0)
            {
                RoutedEvent = PreviewMouseMoveEvent
            });
            this.RaiseEvent(new System.Windows.Input.MouseEventArgs(Mouse.PrimaryDevice, 0)
            {
                RoutedEvent = MouseMoveEvent
            });
        }

        private void Child_MouseDown(object sender, MouseEventArgs e)
        {
            // A press reported with no button has no WPF MouseButton to map to, so nothing is
            // raised.
            if (System.Windows.Forms.MouseButtons.None == e.Button)
            {
                return;
            }

            MouseButton mouse = e.Button.ToWpf();

            this.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, mouse)
            {
                RoutedEvent = PreviewMouseDownEvent
            });
            this.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, mouse)
            {
                RoutedEvent = MouseDownEvent
            });
        }

        private void Child_MouseUp(object sender, MouseEventArgs e)
        {
            // The same rule applies to a release: with no button reported, nothing is raised.
            if (System.Windows.Forms.MouseButtons.None == e.Button)
            {
                return;
            }

            MouseButton mouse = e.Button.ToWpf();

            this.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, mouse)
            {
                RoutedEvent = PreviewMouseUpEvent
            });
            this.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, mouse)
            {
                RoutedEvent = MouseUpEvent
            });
        }
    }
}
