/*
 * Converts a Windows Forms MouseButtons value to the WPF MouseButton used in routed mouse events.
 */
using MouseButton = System.Windows.Input.MouseButton;

namespace DorleRex.Helper
{
    public static class WindowsFormsExtensions
    {
        public static MouseButton ToWpf(this System.Windows.Forms.MouseButtons inButton)
        {
            // Left is the fallback: None, or a combined flag value such as Left and Right held
            // together, matches no case and maps to Left.
            MouseButton button = MouseButton.Left;

            switch (inButton)
            {
                case System.Windows.Forms.MouseButtons.Left:
                    button = MouseButton.Left;
                    break;

                case System.Windows.Forms.MouseButtons.Right:
                    button = MouseButton.Right;
                    break;

                case System.Windows.Forms.MouseButtons.Middle:
                    button = MouseButton.Middle;
                    break;

                case System.Windows.Forms.MouseButtons.XButton1:
                    button = MouseButton.XButton1;
                    break;

                case System.Windows.Forms.MouseButtons.XButton2:
                    button = MouseButton.XButton2;
                    break;
            }
            return button;
        }
    }
}
