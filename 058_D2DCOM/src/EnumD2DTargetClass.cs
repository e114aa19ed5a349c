/*
 * Wraps a COM enumerator over targets of the kind returned by ID2DController.EnumerateTargets;
 * NextOne hands back one target per call through its out parameter, and Clone returns another
 * enumerator the same way.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[ClassInterface(ClassInterfaceType.None)]
	[ComImport]
	[Guid("E4DBF9E7-FC01-47BA-88C6-D34809A18F62")]
	public class EnumD2DTargetClass : IEnumD2DTarget, EnumD2DTarget
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Clone([MarshalAs(UnmanagedType.Interface)] out EnumD2DTarget ppenum);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void NextOne([MarshalAs(UnmanagedType.Interface)] out D2DTarget rgelt);

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Reset();

		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Skip([In] uint celt);
	}
}
