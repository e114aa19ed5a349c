using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// SIZE (windef.h).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Size_
    {
        public int cx;
        public int cy;
    }
}
