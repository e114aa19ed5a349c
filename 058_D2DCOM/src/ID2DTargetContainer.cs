/*
 * Declares an IUnknown COM interface whose only method, Store, passes one D2DTarget to the native
 * container.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
    [Guid("7CBFB747-B5B5-44EA-A796-304C055D5542")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ID2DTargetContainer
    {
        void Store([In][MarshalAs(UnmanagedType.Interface)] D2DTarget target);
    }
}
