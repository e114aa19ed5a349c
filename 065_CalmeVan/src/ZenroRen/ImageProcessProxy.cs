#pragma warning disable 108
using System;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ZenroRen
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class ImageProcessProxy
    {
		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr Image_Create();

		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern void Image_Close(IntPtr image);

		/// <summary>
		/// The source and destination files are passed as paths, and mode and pencent are plain
		/// ints passed through unchanged.
		/// </summary>
		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern bool Image_Process(IntPtr image, string sourceFile, string desFile, int mode, int pencent);

		/// <summary>
		/// The ImageData array is marshalled as a native array of structs, and the int count is
		/// passed as a separate argument.
		/// </summary>
		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern void Image_AddWatermark(IntPtr hImage, string lpszSrcImage, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.Struct, SizeParamIndex = 2)] ImageData[] imageDatas, int count, string lpszDesImage);

		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern void Image_SetSoftwareMetadata(IntPtr image, string strSoftware);

		/// <summary>
		/// Set the LUT file and mode on the handle, which Image_ApplyLUT takes as well.
		/// </summary>
		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern void Image_SetLUTFile(IntPtr image, string strLUTFile);

		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr Image_ApplyLUT(IntPtr image, IntPtr matInfo);

		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern void Image_SetLUTMode(IntPtr image, int nMode);

		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr Image_OpenFile(IntPtr image, string strImageFile);

		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern void Image_CloseFile(IntPtr image, IntPtr matInfo);

		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern void Image_SaveFile(IntPtr image, IntPtr matInfo, string strImageFile);

		/// <summary>
		/// The bool goes to native code as a 4-byte Win32 BOOL under default marshalling.
		/// </summary>
		[DllImport("ImageProcess.dll", CharSet = CharSet.Unicode)]
		internal static extern void Image_SetUseWICForTIFF(IntPtr image, bool useWIC);
    }
}
