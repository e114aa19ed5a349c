/*
 * Windows Forms control that drops repeated mouse-move messages reporting an unchanged position
 * with no buttons or modifier keys held. It then swallows the set-cursor message that follows, so
 * the cursor is not set again.
 */
using System;
using System.Windows.Forms;

namespace DorleRex.Helper
{
    internal sealed class RenderControl : Control
    {
        /// <summary>
        /// Seeded with the current cursor position, so a first move message at that same spot is
        /// already filtered.
        /// </summary>
        private NativeMethods.NativePoint lastMouseMovePosition = GetMousePosition();
        private bool isSetCursorSkipped = true; // skip first set cursor!

        public static NativeMethods.NativePoint GetMousePosition()
        {
            NativeMethods.NativePoint point;
            NativeMethods.GetCursorPos(out point);
            return point;
        }

        protected override void WndProc(ref Message m)
        {
            const int WM_SETCURSOR = 0x0020;
            const int WM_MOUSEMOVE = 0x0200;
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    {
                        NativeMethods.NativePoint newPosition = new NativeMethods.NativePoint();
                        // LParam carries the client x in its low 16 bits and y in the bits above.
                        newPosition.X = (int)m.LParam & 0xffff;
                        newPosition.Y = (int)m.LParam >> 16;
                        NativeMethods.ClientToScreen(m.HWnd, out newPosition);

                        // skip following WM_SETCURSOR and WM_MOUSEMOVE!
                        if (lastMouseMovePosition.X == newPosition.X && lastMouseMovePosition.Y == newPosition.Y
                            && IntPtr.Zero == m.WParam)
                        {
                            // A zero WParam means no mouse button or modifier key flag is set;
                            // only then is a same-position move dropped and the next WM_SETCURSOR
                            // suppressed.
                            isSetCursorSkipped = true;
                            return;
                        }

                        lastMouseMovePosition = newPosition;
                        isSetCursorSkipped = false;
                    }
                    break;
                case WM_SETCURSOR:
                    // don't set cursor when we skip mouse move!
                    if (isSetCursorSkipped)
                    {
                        // Returning TRUE from WM_SETCURSOR marks the message as handled, so the
                        // default handling that sets the cursor is skipped.
                        m.Result = (IntPtr) 1; // true!
                        return;
                    }
                    break;
            }
            base.WndProc(ref m);
        }
    }
}
