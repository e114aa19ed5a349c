using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// RECT (windef.h) as a value, for rectangles inside format blocks.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DsRect_
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }
}
