/*
 * Declares the COM allocator interface so managed code can call it through a runtime wrapper, as
 * ShellFunctions.GetMalloc returns it; members must stay in this order, because a ComImport
 * interface maps them to vtable slots by declaration order.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.MediaLibrary.Helper.ShellLib
{
    /// <summary>
    /// Exposes methods that allocate, free, and manage memory.
    /// </summary>
    [Guid("00000002-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    internal interface IMalloc
    {
        /// <summary>
        /// PreserveSig passes the native result back unchanged, with no HRESULT check or exception;
        /// a zero pointer means the allocation failed.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        IntPtr Alloc(UInt32 cb);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        IntPtr Realloc(IntPtr pv, UInt32 cb);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        void Free(IntPtr pv);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        UInt32 GetSize(IntPtr pv);

        /// <summary>
        /// Native result: 1 if this allocator made the block, 0 if not, -1 if it cannot tell.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        Int16 DidAlloc(IntPtr pv);

        [MethodImplAttribute(MethodImplOptions.PreserveSig)]
        void HeapMinimize();
    }
}
