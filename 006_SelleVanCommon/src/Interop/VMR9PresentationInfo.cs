using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// VMR9PresentationInfo (vmr9.h): one frame that the VMR-9 hands to a custom presenter.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VMR9PresentationInfo
    {
        public int dwFlags;
        public IntPtr lpSurf;
        public long rtStart;
        public long rtEnd;
        public Size_ szAspectRatio;
        public DsRect_ rcSrc;
        public DsRect_ rcDst;
        public int dwReserved1;
        public int dwReserved2;
    }
}
