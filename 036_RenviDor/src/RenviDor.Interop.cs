/*
 * Declares managed views of native COM dual interfaces, so .NET code can call a native component
 * through runtime callable wrappers. Every method is a body-less InternalCall that the runtime
 * routes into the native object. Most interfaces pair GetProperty and SetProperty keyed by an
 * enum, carrying values as VARIANTs. Child objects come back from GetCollection as raw IUnknown
 * pointers, which the caller casts to the interface it needs. Some methods take other objects from
 * this set as arguments, such as the engine object and IJobData in IHistoryList.Delete.
 */
namespace RenviDor
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security;

    /// <summary>
    /// The Guid must equal the native interface's IID, or casting a wrapper to this interface
    /// fails. InterfaceIsDual binds calls through vtable slots that follow IDispatch's, in
    /// declaration order. Reordering, inserting or removing members here makes calls land on the
    /// wrong native method.
    /// </summary>
    [Guid("ae3ef0e9-8c71-4220-8647-7346397d344e"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual))]
    public interface IDriveBackupItem
    {
        /// <summary>
        /// The native [out, retval] VARIANT is converted to a boxed managed value or a COM wrapper,
        /// and the caller casts it to the type that eType yields. Without PreserveSig, a failing
        /// HRESULT is thrown as a COMException instead of being returned.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType);
        /// <summary>
        /// vValue becomes a VARIANT whose type follows the argument's runtime type. For example, a
        /// C# int becomes VT_I4, a string becomes VT_BSTR and null becomes VT_EMPTY. Passing a long
        /// where the native side reads a 32-bit value therefore sends a different variant type.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_DRIVEBACKUPITEM_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        /// <summary>
        /// The returned IUnknown is wrapped as a COM object, and casting it to a specific interface
        /// performs QueryInterface. If the native object lacks that interface, the cast throws
        /// InvalidCastException.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_DRIVEBACKUPITEM_COLLECTION_TYPE eType);
    }

    /// <summary>
    /// Has the same shape as IDriveBackupItem but its own IID and enum types. Dispatch IDs are
    /// scoped per interface, so reusing 1 to 3 causes no clash.
    /// </summary>
    [Guid("8ba9d051-172d-42ef-9cd3-d77d921b5af8"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IFileBackupItem
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_FILEBACKUPITEM_PROPERTY_TYPE eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_FILEBACKUPITEM_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_FILEBACKUPITEM_COLLECTION_TYPE eType);
    }
    [Guid("ef250bb4-b332-42c1-b29a-491107325dde"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual))]
    public interface IHistoryList
    {
        /// <summary>
        /// A bool result on a COM interface marshals as VARIANT_BOOL by default. false is the
        /// method's own answer and is separate from a failing HRESULT, which throws.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool ReleaseCollection([In] NBHistoryListType eListType);
        /// <summary>
        /// Both object arguments travel as COM interface pointers. A managed object that cannot
        /// supply the requested interface fails to marshal before the native call runs.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Delete([In, MarshalAs(UnmanagedType.Interface)] ZenraRio pEngineInterface, [In, MarshalAs(UnmanagedType.Interface)] IJobData pData, [In] NBDeleteType eDeleteType);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool ImportOldMetaData([In, MarshalAs(UnmanagedType.Interface)] ZenraRio pEngineInterface);
        /// <summary>
        /// The NB_ERROR_CODE arrives through the retval slot, so callers face two failure channels.
        /// A COMException signals a failing HRESULT, while a returned code signals an error that
        /// the native method reports itself.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        NB_ERROR_CODE ImportBackUps([In, MarshalAs(UnmanagedType.Interface)] ZenraRio pEngineInterface, [In] NBHistoryListType eListType, [In, MarshalAs(UnmanagedType.Struct)] object vCreateThread);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NBHistoryListType eListType);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_HISTORY_LIST_PROPERTY_TYPE eType);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_HISTORY_LIST_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        /// <summary>
        /// Delete2 is the last vtable slot of this interface, so any new member has to go after it
        /// to keep the existing slots in place.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Delete2([In, MarshalAs(UnmanagedType.Interface)] ZenraRio pEngineInterface, [In, MarshalAs(UnmanagedType.BStr)] string bstrFilePath, [In] NBDeleteType eDeleteType);
    }

    /// <summary>
    /// Job data exposes enum-keyed properties and collections, load and save operations, and patch
    /// properties through a second enum. Its methods carry extra arguments as VARIANTs.
    /// </summary>
    [Guid("18f3a895-4ce4-4f67-977a-a9869b104484"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IJobData
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_JOBDATA_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType);
        /// <summary>
        /// The collection argument goes across as IUnknown, so a wrapper obtained earlier from
        /// GetCollection can be handed straight back.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCollection([In] NB_JOBDATA_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
        /// <summary>
        /// vCreateThread and vReadTree are VARIANTs, so their C# runtime types decide what the
        /// native side receives; for example, true becomes VT_BOOL. The error code is returned
        /// through retval alongside HRESULT exceptions.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        NB_ERROR_CODE Load([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue, [In, MarshalAs(UnmanagedType.Struct)] object vCreateThread, [In, MarshalAs(UnmanagedType.Struct)] object vReadTree);
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Save([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        NB_ERROR_CODE LoadOnlineDefaultData();
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetPatchProperty([In] NB_BACKUP_PATCH_PROPERTY eType);
        /// <summary>
        /// Despite its name, the result is a VARIANT rather than a bool, so callers must unbox or
        /// cast it to whatever type the native method places there.
        /// </summary>
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object IsPopupRestrictionDialog([In, MarshalAs(UnmanagedType.Struct)] object vValue, [In, MarshalAs(UnmanagedType.Struct)] object vValue1);
        /// <summary>
        /// isBlock marshals as VARIANT_BOOL, and the outcome comes back as a VARIANT that needs a
        /// cast.
        /// </summary>
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object Abort([In] bool isBlock);
        /// <summary>
        /// bSelectAll goes as VARIANT_BOOL and pSelectedCollection as an IUnknown pointer, the same
        /// form GetCollection returns.
        /// </summary>
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SaveRestoreJobData([In] READ_DATA_TYPES eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue, [In] bool bSelectAll, [In, MarshalAs(UnmanagedType.IUnknown)] object pSelectedCollection);
        /// <summary>
        /// Both paths go as BSTRs, and a null C# string becomes a null BSTR. The VARIANT result
        /// needs a cast.
        /// </summary>
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object ExtactNbiFromNba([In, MarshalAs(UnmanagedType.BStr)] string bstrNbaFilePath, [In, MarshalAs(UnmanagedType.BStr)] string bstrExtratTo);
    }
    /// <summary>
    /// An index-addressed native list whose count and indices are 64-bit unsigned values.
    /// </summary>
    [Guid("a39d03b7-92a0-470f-a050-532d736c46dd"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INBCollection
    {
        /// <summary>
        /// The count is a ulong. Loops that index with int need a checked conversion, because an
        /// unchecked cast wraps any value above int.MaxValue.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        ulong GetCount();
        /// <summary>
        /// Elements come back as VARIANTs. An element holding a COM object arrives as a wrapper
        /// that has to be cast to its interface before use.
        /// </summary>
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object At([In] ulong uIndex);
        /// <summary>
        /// vValue is wrapped into a VARIANT following the same runtime-type rules as SetProperty.
        /// To store a COM object, pass its wrapper.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Add([In, MarshalAs(UnmanagedType.Struct)] object vValue);
        /// <summary>
        /// Removal uses the same ulong index type as At.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Remove([In] ulong uIndex);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Clear();
    }

    /// <summary>
    /// The engine interface. InitInstance and ExitInstance bracket its lifetime by name, and the
    /// other methods run queries and transform password strings through native code.
    /// </summary>
    [Guid("1ef52fdb-1959-481a-a417-b238e49f332b"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual))]
    public interface IZenraRio
    {
        /// <summary>
        /// The two strings go as BSTRs. They are in-only by default even without [In], because
        /// string parameters passed by value are not copied back.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool InitInstance([MarshalAs(UnmanagedType.BStr)] string bstrLanguageName, [MarshalAs(UnmanagedType.BStr)] string bstrThreeLetterWindowsLanguageName);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool ExitInstance();
        /// <summary>
        /// Both the parameter and the result are VARIANTs whose expected types vary with eType, so
        /// callers cast the result accordingly.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object ExecuteQuery([In] QUERY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vParam);
        /// <summary>
        /// The input string goes across as a BSTR. The marshaler copies the returned BSTR into a
        /// managed string and frees the native copy.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)]
        string EncryptPassword([MarshalAs(UnmanagedType.BStr)] string password);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)]
        string DecryptPassword([MarshalAs(UnmanagedType.BStr)] string password);
    }

    /// <summary>
    /// Offers only the enum-keyed property pair, with no collection access.
    /// </summary>
    [Guid("b5f911b4-c10b-4a25-ada6-62fed62320da"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INBKeyValueItem
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }

    /// <summary>
    /// Offers the enum-keyed property pair plus get and set access to child collections passed as
    /// IUnknown.
    /// </summary>
    [Guid("53f80a05-0b2a-4633-a223-0f88d1c84193"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INBProfile
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_PROFILE_PROPERTY_TYPE eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_PROFILE_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_PROFILE_COLLECTION_TYPE eType);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCollection([In] NB_PROFILE_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
    }

    /// <summary>
    /// Both accessors return VARIANTs that callers must cast to the types they carry.
    /// </summary>
    [Guid("c3fe9f3a-e360-4070-b588-c21fc21c4a73"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface INBReason
    {
        /// <summary>
        /// Through an INBReason-typed reference, GetType() binds to this COM method, which returns
        /// a VARIANT, rather than Object.GetType. Cast to object first to get the runtime type.
        /// </summary>
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetType();
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetValue();
    }

    /// <summary>
    /// In this vtable SetProperty comes before GetProperty and SetCollection before GetCollection,
    /// the reverse of the neighbouring interfaces. The order must still match the native layout.
    /// </summary>
    [Guid("e2afbeb4-805d-4c5f-8e6c-ef3f6948ce77"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsDual), TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual))]
    public interface INBRemoteHost
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_REMOTE_HOST_PROPERTY_TYPE eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_REMOTE_HOST_PROPERTY_TYPE eType);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCollection([In] NB_REMOTE_HOST_COLLECTION_TYPE eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_REMOTE_HOST_COLLECTION_TYPE eType);
        /// <summary>
        /// The method returns nothing, so the only failure signal the caller sees is a COMException
        /// raised from a failing HRESULT.
        /// </summary>
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Execute([In] NB_REMOTE_HOST_OPERATION_TYPE eType);
    }

    /// <summary>
    /// A path entry exposed only through the enum-keyed property pair.
    /// </summary>
    [Guid("a18d5c87-ac24-42f9-958a-223e2adc3fe6"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPathItem
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_PATH_ITEM_PROPERTY eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_PATH_ITEM_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
    }

    /// <summary>
    /// A path list entry that adds get and set access to child collections on top of its
    /// properties.
    /// </summary>
    [Guid("e4ef3ef0-d008-4617-910f-a3053fab0104"), ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | (TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDual)), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPathListItem
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([In] NB_PATHLIST_ITEM_PROPERTY eType);
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetProperty([In] NB_PATHLIST_ITEM_PROPERTY eType, [In, MarshalAs(UnmanagedType.Struct)] object vValue);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection([In] NB_PATHLIST_ITEM_COLLECTION eType);
        /// <summary>
        /// The collection goes as an IUnknown pointer, so a wrapper returned by GetCollection can
        /// be passed back unchanged.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void SetCollection([In] NB_PATHLIST_ITEM_COLLECTION eType, [In, MarshalAs(UnmanagedType.IUnknown)] object pCollection);
    }
}
