/*
 * Declares sequential structs, marshaled with Unicode strings, that carry image pixels and photo
 * metadata across to unmanaged code. Their field order and attributes fix the native layout, so a
 * field added, moved or retyped here must change on the native side too.
 */
using System.Runtime.InteropServices;

namespace WICTool
{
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
        /// data is only a raw pointer: the struct carries no length and releases nothing, so
        /// ownership of that memory stays with whoever allocated it.
        /// </summary>
        public System.IntPtr data;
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
        /// ByValTStr with SizeConst 260 and CharSet.Unicode makes each string an inline buffer of
        /// 260 UTF-16 chars, or 520 bytes. A longer string is cut to fit with room for the
        /// terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string dateTime;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string dateTimeOriginal;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string dateTimeDigitized;

        /// <summary>
        /// These private GPSINFO fields still take 48 bytes of the layout after the strings, so
        /// marshaling copies them, but code outside the struct cannot read them.
        /// </summary>
        private GPSINFO Latitude;
        private GPSINFO Longitude;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FULLMETADATAINFO
    {
        [MarshalAs(UnmanagedType.U4)]
        public int Width;

        [MarshalAs(UnmanagedType.U4)]
        public int Height;

        [MarshalAs(UnmanagedType.U4)]
        public int Orientation;

        [MarshalAs(UnmanagedType.U4)]
        public int ExposureMode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string CameraMaker;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string CameraModel;

        [MarshalAs(UnmanagedType.R8)]
        public double dFStop;

        [MarshalAs(UnmanagedType.R8)]
        public double dExposureTime;

        /// <summary>
        /// With default packing, nISO, nMeteringMode and nFlashMode are each followed by 4 bytes of
        /// padding so that the next double starts on an 8-byte boundary. The native struct must
        /// align the same way.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public int nISO;

        [MarshalAs(UnmanagedType.R8)]
        public double dExposureBias;

        [MarshalAs(UnmanagedType.R8)]
        public double dFocalLength;

        [MarshalAs(UnmanagedType.R8)]
        public double dMaxAperture;

        [MarshalAs(UnmanagedType.U4)]
        public int nMeteringMode;

        [MarshalAs(UnmanagedType.R8)]
        public double dSubjectDistance;

        [MarshalAs(UnmanagedType.U4)]
        public int nFlashMode;

        [MarshalAs(UnmanagedType.R8)]
        public double dFlashEnergy;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string dateTime;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string dateTimeOriginal;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string dateTimeDigitized;

        private GPSINFO Latitude;
        private GPSINFO Longitude;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct GPSINFO
    {
        /// <summary>
        /// U8 passes each part as an unsigned 64-bit value, so native code reads a negative long as
        /// a large unsigned number.
        /// </summary>
        [MarshalAs(UnmanagedType.U8)]
        public long Degrees;

        [MarshalAs(UnmanagedType.U8)]
        public long Minutes;

        [MarshalAs(UnmanagedType.U8)]
        public long Seconds;
    }
}
