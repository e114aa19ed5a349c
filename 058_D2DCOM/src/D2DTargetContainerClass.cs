/*
 * Creatable COM container that collects targets through Store; a container is what
 * ID2DController.StartMultiTranscode and RestartOnErrorMulti take in place of a single target.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
	[Guid("030819E3-0968-4E88-9968-E6D9419E831D")]
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ComImport]
	public class D2DTargetContainerClass : ID2DTargetContainer, D2DTargetContainer
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Store([In][MarshalAs(UnmanagedType.Interface)] D2DTarget target);
	}
}
