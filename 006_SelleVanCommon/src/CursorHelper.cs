using System.Windows.Input;

namespace SelleVan.Common
{
    /// <summary>
    /// The editor's mouse cursors. Those named after a system cursor (the sizing arrows, the
    /// prohibition sign) are the system's; the program's own drawn cursors (rotation, trim, add,
    /// remove) are not in the build, so the plain arrow stands in for them.
    /// </summary>
    public static class CursorHelper
    {
        public static Cursor SizeNS { get { return Cursors.SizeNS; } }
        public static Cursor SizeWE { get { return Cursors.SizeWE; } }
        public static Cursor SizeNESW { get { return Cursors.SizeNESW; } }
        public static Cursor SizeNWSE { get { return Cursors.SizeNWSE; } }
        public static Cursor Prohibition { get { return Cursors.No; } }

        public static Cursor RotationTop { get { return Cursors.Arrow; } }
        public static Cursor RotationBottom { get { return Cursors.Arrow; } }
        public static Cursor RotationLeft { get { return Cursors.Arrow; } }
        public static Cursor RotationRight { get { return Cursors.Arrow; } }
        public static Cursor RotationLeftTop { get { return Cursors.Arrow; } }
        public static Cursor RotationLeftBottom { get { return Cursors.Arrow; } }
        public static Cursor RotationRightTop { get { return Cursors.Arrow; } }
        public static Cursor RotationRightBottom { get { return Cursors.Arrow; } }
        public static Cursor TrimLeft { get { return Cursors.Arrow; } }
        public static Cursor TrimRight { get { return Cursors.Arrow; } }
        public static Cursor AddCursor { get { return Cursors.Arrow; } }
        public static Cursor RemoveCursor { get { return Cursors.Arrow; } }
    }
}
