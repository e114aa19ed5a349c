/*
 * A rectangle of four ints whose sequential layout keeps left, top, right and bottom in declared
 * order for native interop.
 */
using System.Runtime.InteropServices;

namespace DTTextEdit
{
    [StructLayout(LayoutKind.Sequential)]
    public struct RectFromNee
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
