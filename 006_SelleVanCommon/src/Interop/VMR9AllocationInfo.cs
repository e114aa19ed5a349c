using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// VMR9AllocationInfo (vmr9.h): what the VMR-9 asks a custom allocator for.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VMR9AllocationInfo
    {
        public VMR9SurfaceAllocationFlags dwFlags;
        public int dwWidth;
        public int dwHeight;
        public int Format;
        public int Pool;
        public int MinBuffers;
        public Size_ szAspectRatio;
        public Size_ szNativeSize;
    }
}
