using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// VIDEOINFOHEADER (amvideo.h), the format block of FORMAT_VideoInfo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VideoInfoHeader
    {
        public DsRect_ SrcRect;
        public DsRect_ TargetRect;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }
}
