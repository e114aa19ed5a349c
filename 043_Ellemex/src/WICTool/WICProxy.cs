/*
 * Exposes native image functions from WICTool.dll to managed code through P/Invoke, with file
 * names marshaled as UTF-16 strings. Some functions take only a path. Others take the IntPtr
 * returned by WIC_Create. WIC_OpenFile takes that handle and returns a second IntPtr, which
 * WIC_GetPhotoInfo and WIC_CloseFile take. WIC_Close takes the first handle. Nothing here tracks
 * or releases these handles.
 */
using System;
using System.Runtime.InteropServices;

namespace WICTool
{
	public class WICProxy
	{
		[DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
		internal static extern bool WIC_IsHEICFile(String strFileName);

		[DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
		internal static extern bool WIC_IsRawFile(String strFileName);

		/// <summary>
		/// The structure is passed by reference, so native code fills the caller's METADATAINFO in
		/// place. Its layout must match the native definition.
		/// </summary>
		[DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
		internal static extern bool WIC_GetMetaDataInfo(String strFileName, ref METADATAINFO metadata);

		/// <summary>
		/// No CharSet is given here because these two signatures carry no strings.
		/// </summary>
		[DllImport("WICTool.dll")]
		internal static extern IntPtr WIC_Create();

		[DllImport("WICTool.dll")]
		internal static extern void WIC_Close(IntPtr handle);

		[DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr WIC_OpenFile(IntPtr hWIC, String		lpszFileName);

		[DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
		internal static extern Boolean WIC_GetPhotoInfo(IntPtr hWIC, IntPtr file,	ref PHOTOINFO mat);

		[DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
		internal static extern Boolean WIC_CloseFile(IntPtr hWIC, IntPtr file	);

		/// <summary>
		/// Image data is written into the caller-supplied COM IStream rather than returned. The int
		/// result is passed through unchanged.
		/// </summary>
		[DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
		internal static extern int WIC_GetThumbnail(IntPtr hWIC, String lpszFileName, int width, bool thumbnail, System.Runtime.InteropServices.ComTypes.IStream pStream);
		[DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
		internal static extern int WIC_GetResizedImage(IntPtr hWIC, String lpszFileName, int width, int height, System.Runtime.InteropServices.ComTypes.IStream pStream);

		/// <summary>
		/// Unlike the two functions above, this one takes no WIC handle and works from the path
		/// alone.
		/// </summary>
		[DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
		internal static extern int WIC_GetResizedThumbnail(String lpszFileName, int width, System.Runtime.InteropServices.ComTypes.IStream pStream);

		[DllImport("WICTool.dll", CharSet = CharSet.Unicode)]
		internal static extern bool WIC_GetFullMetaDataInfo(String strFileName, ref FULLMETADATAINFO metadata);

	}
}
