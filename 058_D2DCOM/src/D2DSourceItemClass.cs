/*
 * Wraps a COM source item whose members are reached through ID2DSourceItem; with
 * ClassInterfaceType.None no class interface is produced, so callers hold the object through that
 * interface rather than the class.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[Guid("22D34BAA-3698-443E-9744-AC888EE34366")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	public class D2DSourceItemClass : ID2DSourceItem, D2DSourceItem
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.BStr)]
		public virtual extern string GetName();

		/// <summary>
		/// The bool comes back as the method result and the reason through pReason, both written by
		/// the COM object in the same call.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool CanSelect(out NonSelectReasons pReason);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Select([In] bool val);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void SetOutputName([In][MarshalAs(UnmanagedType.BStr)] string Name);

		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		public virtual extern ID2DPreview GetPreview([In][ComAliasName("D2DCOM.LONG_PTR")] int window);
	}
}
