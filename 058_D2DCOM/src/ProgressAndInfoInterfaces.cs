/*
 * Declares the COM collection and progress interfaces that the controller hands to event
 * listeners. IProgressDetail is an IUnknown interface of read-only getters. The three collections
 * share one shape: an indexer that returns a VARIANT, a Count, and a GetEnumerator that the
 * runtime bridges from the native enumerator, so foreach works over them.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace D2DCOM
{
    /// <summary>
    /// The getters are called by vtable slot, so their order matters and the DispIds play no part
    /// in these calls.
    /// </summary>
    [Guid("14683CED-D0F1-444F-AFF2-FA7C113B0395")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IProgressDetail
    {
        [DispId(1610678272)]
        int CurrentItem
        {
            [DispId(1610678272)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(1610678273)]
        float CurrentProgress
        {
            [DispId(1610678273)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(1610678274)]
        int EstimatedDuration
        {
            [DispId(1610678274)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }
    }

    /// <summary>
    /// With no InterfaceType attribute, ITrackInfos and ISourceItems default to dual interfaces, so
    /// callers may bind through the vtable or through IDispatch.
    /// </summary>
    [Guid("09F3BDB3-102F-4D16-864C-D8A1FA2708AF")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ITrackInfos : IEnumerable
    {
        /// <summary>
        /// UnmanagedType.Struct on an object return marshals a VARIANT, so callers get a plain
        /// object and must cast it to the expected type.
        /// </summary>
        [DispId(0)]
        object this[[In] int index]
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        [DispId(1)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// EnumeratorToEnumVariantMarshaler wraps the native IEnumVARIANT in a managed IEnumerator,
        /// and new hides the inherited IEnumerable.GetEnumerator so this marshaled version is the
        /// one called.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    [Guid("520E7B4D-FDF6-4AA0-837D-E9C830CB58FF")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ISourceItems : IEnumerable
    {
        [DispId(0)]
        object this[[In] int index]
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        [DispId(1)]
        int Count
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }

    /// <summary>
    /// Unlike the other two collections, IDiskInfos carries the FDual flag explicitly and gives
    /// each accessor its own DispId as well.
    /// </summary>
    [Guid("FD70CAB2-9DED-44FA-966A-BCBB2DB17C85")]
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface IDiskInfos : IEnumerable
    {
        [DispId(0)]
        object this[[In] int index]
        {
            [DispId(0)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
        }

        [DispId(1)]
        int Count
        {
            [DispId(1)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// DispId -4 is the standard COM automation id for the new-enumerator member, which lets
        /// late-bound clients enumerate the collection too.
        /// </summary>
        [DispId(-4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new IEnumerator GetEnumerator();
    }
}
