/*
 * Wraps a COM target that also answers to the audio, video and image target interfaces; casting
 * the object to one of them issues a QueryInterface, which throws InvalidCastException if the
 * object lacks it. GetIconData and the three format getters share one pattern: the caller passes
 * an array plus a count by reference.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[Guid("4DBA54DC-BBCA-49D0-84D0-45ACC73CDB8A")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class D2DTargetClass : ID2DTarget, D2DTarget, ID2DAudioTarget, ID2DVideoTarget, ID2DImageTarget
	{
		/// <summary>
		/// SizeParamIndex = 1 makes the marshaler read the element count from pByteCount, the
		/// second parameter; because that count is passed by ref, the COM object can write a new
		/// value back.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetIconData([In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] byte[] pIconData, [In][Out] ref uint pByteCount);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool Browse([In][ComAliasName("D2DCOM.LONG_PTR")] int parent, [In][MarshalAs(UnmanagedType.Interface)] BrowseOptions options);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool ReleaseItem();

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetAudioFormats([In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] AudioFormat[] pAudioFormats, [In][Out] ref uint pCount);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetVideoFormats([In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] VideoFormat[] pVideoFormats, [In][Out] ref uint pCount);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void GetImageFormats([In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] ImageFormat[] pImageFormats, [In][Out] ref uint pCount);
	}
}
