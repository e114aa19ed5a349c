/*
 * Declares three sequentially laid out, Unicode-marshalled structs for passing data to and from
 * native code: an error record, an image-group request body and a token pair. Each string field is
 * marshalled as a fixed inline character buffer, so every struct has a constant unmanaged size.
 */
using System;
using System.Runtime.InteropServices;

#pragma warning disable 0169

namespace SASLicenseCheck
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Error
    {
        public CymeLix.NET.NativeLayer.AINativeWrapper.ErrorType Type;
        public Int32 HttpStatusCode;
        /// <summary>
        /// Marshalled inline as 260 UTF-16 characters, so longer text is cut to fit the buffer.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
        public String Description;
        public CymeLix.NET.NativeLayer.AINativeWrapper.EllemexAPIInternalError EllemexAPIInternalError;
        public CymeLix.NET.NativeLayer.AINativeWrapper.RESPONSEHEADER ResponseHeader;
    };

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct IMAGEGROUPREQUESTBODY 
    {
	    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
	    public String imageUrl;
	    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
        public String imageName;
        public Int64 size;
        public Int64 width;
        public Int64 height;                
    };

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct Token
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1040)]
        public String szToken;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1040)]
        public String szRefreshToken;
    }
}
