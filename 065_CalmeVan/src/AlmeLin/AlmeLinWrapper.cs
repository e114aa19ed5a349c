/*
 * Declares structs and an enum for passing image data to and from native code. The structs use
 * sequential layout with the Unicode character set. Image metadata holds four integers, three
 * 260-character date strings and two GPS coordinates. A pixel buffer descriptor holds columns,
 * rows, row step, channel count and a raw data pointer. The image-type enum numbers its formats
 * from zero, so IMAGE_TYPE_UNKNOWN is its default.
 */
using System;
using System.Runtime.InteropServices;

namespace AlmeLin
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct GPSINFO
    {
        [MarshalAs(UnmanagedType.U8)]
        public long Degrees;
        [MarshalAs(UnmanagedType.U8)]
        public long Minutes;
        [MarshalAs(UnmanagedType.U8)]
        public long Seconds;
    };

    enum IMAGEFILETYPE
    {
        IMAGE_TYPE_UNKNOWN,
        IMAGE_TYPE_JPG,
        IMAGE_TYPE_PNG,
        IMAGE_TYPE_GIF,
        IMAGE_TYPE_TIFF,
        IMAGE_TYPE_BMP,
        IMAGE_TYPE_HEIC,
        IMAGE_TYPE_RAW,
        IMAGE_TYPE_WEBP
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct METADATAINFO
    {
        [MarshalAs(UnmanagedType.U4)]
        public int Width;
        [MarshalAs(UnmanagedType.U4)]
        public int Height;
        [MarshalAs(UnmanagedType.U4)]
        public int Orientation;
        [MarshalAs(UnmanagedType.U4)]
        public int ExposureMode;
        /// <summary>
        /// ByValTStr embeds a fixed 260-character buffer inline, and a longer string is cut to 259
        /// characters plus a terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String dateTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String dateTimeOriginal;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public String dateTimeDigitized;
        GPSINFO Latitude; 
        GPSINFO Longitude; 
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PHOTOINFO
    {
        [MarshalAs(UnmanagedType.U4)]
        public int cols;
        [MarshalAs(UnmanagedType.U4)]
        public int rows;
        [MarshalAs(UnmanagedType.U4)]
        public int step;
        [MarshalAs(UnmanagedType.U4)]
        public int channel;
        /// <summary>
        /// A raw native pointer; nothing in this struct frees the buffer it points to.
        /// </summary>
        public IntPtr data;
    }
}
