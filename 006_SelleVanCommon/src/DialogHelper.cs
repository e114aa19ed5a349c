/*
 * Defines a plain holder for a title, type and content string, and a WinForms control that
 * suppresses cursor updates while the mouse has not really moved. The control remembers the last
 * screen point it saw in WM_MOUSEMOVE; a repeat at that same point with no buttons or modifier
 * keys held sets a flag, and while the flag is set each WM_SETCURSOR is answered as handled
 * without reaching the base handler.
 */
using System;

namespace SelleVan.Common
{
    public class LicenseMessage
    {
        public string title;
        public string type;
        public string content;
    }

    /// <summary>
    /// 鼠标未实际移动时跳过 WM_SETCURSOR 处理的控件。
    /// </summary>
    internal sealed class RenderControl : System.Windows.Forms.Control
    {
        private const int WM_SETCURSOR = 0x0020;
        private const int WM_MOUSEMOVE = 0x0200;

        /// <summary>读取当前鼠标屏幕坐标。</summary>
        public static NativeMethods.NativePoint GetMousePosition()
        {
            NativeMethods.GetCursorPos(out NativeMethods.NativePoint point);
            return point;
        }
        private NativeMethods.NativePoint lastMouseMovePosition = GetMousePosition();
        /// <summary>
        /// Starts true, so WM_SETCURSOR is swallowed until the first mouse move that differs from
        /// the starting cursor position.
        /// </summary>
        private bool isSetCursorSkipped = true;
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_SETCURSOR:
                    if (isSetCursorSkipped)
                    {
                        // A result of 1 (TRUE) tells Windows the cursor was already set, so the
                        // default cursor handling is skipped.
                        m.Result = new IntPtr(1);
                        return;
                    }
                    break;
                case WM_MOUSEMOVE:
                    var clientPoint = new NativeMethods.NativePoint();
                    // Low 16 bits give X and the upper bits give Y, e.g. an LParam of 0x00C80064
                    // yields X=100, Y=200.
                    clientPoint.X = ((int)m.LParam) & 0xFFFF;
                    clientPoint.Y = ((int)m.LParam) >> 16;
                    NativeMethods.ClientToScreen(m.HWnd, out clientPoint);

                    if (lastMouseMovePosition.X == clientPoint.X && lastMouseMovePosition.Y == clientPoint.Y && m.WParam == IntPtr.Zero)
                    {
                        isSetCursorSkipped = true;
                        return;
                    }
                    lastMouseMovePosition = clientPoint;
                    isSetCursorSkipped = false;
                    break;
            }

            base.WndProc(ref m);
        }
    }
}
