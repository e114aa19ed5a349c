/*
 * Lays out a bitmap header for native calls. Fields stay in declared order with 2-byte packing, so
 * their order and types must not change, or native code would read the wrong bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// BITMAPINFOHEADER (wingdi.h).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 2)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int ImageSize;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }
}
