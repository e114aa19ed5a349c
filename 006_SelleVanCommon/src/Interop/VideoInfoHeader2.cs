using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// VIDEOINFOHEADER2 (dvdmedia.h), the format block of FORMAT_VideoInfo2.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct VideoInfoHeader2
    {
        public DsRect_ SrcRect;
        public DsRect_ TargetRect;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public int InterlaceFlags;
        public int CopyProtectFlags;
        public int dwPictAspectRatioX;
        public int dwPictAspectRatioY;
        public int ControlFlags;
        public int Reserved2;
        public BitmapInfoHeader bmiHeader;
    }
}
