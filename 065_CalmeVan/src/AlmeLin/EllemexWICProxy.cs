/*
 * Declares P/Invoke entry points into the native WICTool.dll for format checks, metadata and photo
 * info, thumbnails, resizing, rotation, conversion, metadata copying and SVG handling. Some
 * functions take only file names. The others take the IntPtr returned by WIC_Create as hWIC, and
 * WIC_Close takes that same handle. Functions with string parameters pass them to native code as
 * UTF-16 because CharSet.Unicode is set.
 */
using System;
using System.Runtime.InteropServices;

namespace AlmeLin
{
    public class EllemexWICProxy
    {
        /// <summary>
        /// With default marshalling, each bool return is read as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_IsHEICFile(string strFileName);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_IsWebpFile(string strFileName);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_IsRawFile(string strFileName);

        /// <summary>
        /// The struct goes by ref so native code can fill it in place, so the managed METADATAINFO
        /// layout must match what the native function expects.
        /// </summary>
        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_GetMetaDataInfo(string strFileName, ref METADATAINFO metadata);

        [DllImport("WICTool.dll")]
        internal static extern IntPtr WIC_Create();

        [DllImport("WICTool.dll")]
        internal static extern void WIC_Close(IntPtr handle);

        /// <summary>
        /// The IntPtr it returns is the file argument that WIC_GetPhotoInfo, WIC_SaveToHEIC and
        /// WIC_CloseFile take.
        /// </summary>
        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr WIC_OpenFile(IntPtr hWIC, string lpszFileName);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_GetPhotoInfo(IntPtr hWIC, IntPtr file, ref PHOTOINFO mat);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_CloseFile(IntPtr hWIC, IntPtr file);

        /// <summary>
        /// The stream parameter is a COM IStream, so a managed Stream must be wrapped in an IStream
        /// implementation before it is passed.
        /// </summary>
        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern int WIC_GetThumbnail(IntPtr hWIC, string lpszFileName, int width, bool thumbnail, System.Runtime.InteropServices.ComTypes.IStream pStream);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern int WIC_GetResizedImage(IntPtr hWIC, string lpszFileName, int width, int height, System.Runtime.InteropServices.ComTypes.IStream pStream);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_SaveToHEIC(IntPtr hWIC, IntPtr file, bool lut, string lpszFileName);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_RotateImage(IntPtr hWIC, string strSrcFile, string strDesFile, int nOrientation);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern void WIC_SetSoftwareMetadata(IntPtr hWIC, string strSoftware);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_IsSVGFile(string strFileName);

        /// <summary>
        /// The SVG functions return raw IntPtr values that the managed side does not interpret.
        /// </summary>
        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr WIC_ResizeSVG(IntPtr hWIC, string lpszFileName, int width, int height);
        
        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr WIC_RotateSVG(IntPtr hWIC, float fAngle);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr WIC_ReadSVG(IntPtr hWIC, System.Runtime.InteropServices.ComTypes.IStream pStream);
        
        /// <summary>
        /// desType is an int code and the call passes it through unchanged.
        /// </summary>
        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_ConvertImage(string lpszSourceFile, int desType, string lpszDesFile);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_CopyMetadata(string lpszEXIFFile, string lpszSourceFile, int desType, string lpszDesFile);

        [DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
        internal static extern bool WIC_IsSupportHEIC();
    }
}
