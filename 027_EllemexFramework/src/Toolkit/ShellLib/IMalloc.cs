/*
 * Managed view of the COM task allocator interface; with PreserveSig each method hands back the
 * native value directly, so failures are not turned into exceptions.
 */
using System;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Toolkit.ShellLib
{
    [ComImport,
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
    Guid("00000002-0000-0000-C000-000000000046")]
    public interface IMalloc
    {
        /// <summary>
        /// Returns zero when the block cannot be allocated.
        /// </summary>
        [PreserveSig]
        IntPtr Alloc(uint cb);

        [PreserveSig]
        IntPtr Realloc(IntPtr pv, uint cb);

        [PreserveSig]
        void Free(IntPtr pv);

        [PreserveSig]
        uint GetSize(IntPtr pv);

        [PreserveSig]
        short DidAlloc(IntPtr pv);

        [PreserveSig]
        void HeapMinimize();
    }
}
