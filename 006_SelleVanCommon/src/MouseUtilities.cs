using System.Windows;
using System.Windows.Media;

namespace SelleVan.Common
{
    /// <summary>
    /// The mouse position relative to a visual, read from the system cursor, so it is right during
    /// drag and drop too (when WPF's Mouse.GetPosition is not updated).
    /// </summary>
    public static class MouseUtilities
    {
        public static Point GetMousePosition(Visual relativeTo)
        {
            NativeMethods.NativePoint mouse;
            NativeMethods.GetCursorPos(out mouse);
            return relativeTo.PointFromScreen(new Point(mouse.X, mouse.Y));
        }
    }
}
