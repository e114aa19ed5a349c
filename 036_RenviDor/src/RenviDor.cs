/*
 * Declares managed bindings to a set of COM objects and to the enums their methods take, so
 * managed code can create those objects by class GUID and call them through interop. Most objects
 * share one shape: an enum value picks which property or collection to read or write, scalar
 * values travel as VARIANTs boxed in object, and collections travel as IUnknown pointers. Job
 * data, ZenraRioClass and the remote host also raise events, which the runtime connects to the
 * native object's connection points when a handler is added. Enum numbers and dispatch IDs must
 * stay as declared, because the native side reads the raw integers.
 */
namespace RenviDor {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    
    
    /// <summary>
    /// The interface is dual and dispatchable, so calls can bind through the vtable or through
    /// IDispatch. Member declaration order fixes the vtable slots, and each DispId fixes the
    /// late-bound ID. Reordering members or renumbering them breaks calls into the native object.
    /// </summary>
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [GuidAttribute("D91E1B11-8DB7-49A8-BC24-3ABF0E332E29")]
    public interface IPreferences {
        
        /// <summary>
        /// The result arrives as a VARIANT unboxed into object, so its CLR type depends on which
        /// VARIANT type the native object returns for eType. Callers must check or cast it for each
        /// property.
        /// </summary>
        [DispIdAttribute(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        object GetProperty([InAttribute()] NB_PREFERENCES_PROPERTY_TYPE eType);
        
        /// <summary>
        /// vValue is marshalled as a VARIANT, so the boxed CLR type chooses the VARIANT type. For
        /// example, an int becomes VT_I4 and a string becomes VT_BSTR.
        /// </summary>
        [DispIdAttribute(2)]
        void SetProperty([InAttribute()] NB_PREFERENCES_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue);
        
        /// <summary>
        /// The collection comes back as a raw IUnknown, wrapped in a runtime callable wrapper typed
        /// as object. Callers cast it to the interface they need.
        /// </summary>
        [DispIdAttribute(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object GetCollection(NB_PREFERENCES_COLLECTION_TYPE eType);
        
        [DispIdAttribute(4)]
        void SetCollection(NB_PREFERENCES_COLLECTION_TYPE eType, [MarshalAs(UnmanagedType.IUnknown)] [InAttribute()] object pCollection);
        
        [DispIdAttribute(5)]
        void Save();
    }
    
    /// <summary>
    /// Calling new JobDataClass() creates the COM object registered under this GUID, which
    /// FCanCreate allows. ClassInterfaceType.None exposes only the listed interfaces.
    /// ComSourceInterfaces names the outgoing event interface as a null-separated list ending in a
    /// double null, and this is what lets PreOpenBackup and PostOpenBackup bind to the object's
    /// connection point.
    /// </summary>
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [GuidAttribute("28CF9047-D7B4-49EA-9FEE-FAC84801909B")]
    [ComSourceInterfacesAttribute("RenviDor._INBJobEvents\0\0")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class JobDataClass : IJobData, JobData, _INBJobEvents_Event {
        
        /// <summary>
        /// InternalCall on an extern member of a ComImport class makes the runtime forward the call
        /// to the underlying COM object, so there is no managed body. Every method and event
        /// accessor in these classes follows the same pattern. A failing HRESULT surfaces as a
        /// COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProperty([InAttribute()] NB_JOBDATA_PROPERTY_TYPE eType);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(2)]
        public virtual extern void SetProperty([InAttribute()] NB_JOBDATA_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([InAttribute()] NB_JOBDATA_COLLECTION_TYPE eType);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(4)]
        public virtual extern void SetCollection([InAttribute()] NB_JOBDATA_COLLECTION_TYPE eType, [MarshalAs(UnmanagedType.IUnknown)] [InAttribute()] object pCollection);
        
        /// <summary>
        /// Loads from a source chosen by eType, with vValue as its argument and two more VARIANT
        /// options passed through unchanged. The outcome comes back as an NB_ERROR_CODE rather than
        /// an exception, so callers must check the return value as well as handle COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(5)]
        public virtual extern NB_ERROR_CODE Load([InAttribute()] READ_DATA_TYPES eType, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vCreateThread, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vReadTree);
        
        /// <summary>
        /// Returns nothing, so a failure can only surface as a COMException raised from a failing
        /// HRESULT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(6)]
        public virtual extern void Save([InAttribute()] READ_DATA_TYPES eType, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue);
        
        /// <summary>
        /// Like Load, this method reports its outcome through NB_ERROR_CODE, which the caller must
        /// inspect.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(7)]
        public virtual extern NB_ERROR_CODE LoadOnlineDefaultData();
        
        /// <summary>
        /// Patch properties form a key space separate from SetProperty and GetProperty: they are
        /// keyed by NB_BACKUP_PATCH_PROPERTY, not by the job-data property enum.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(8)]
        public virtual extern void SetPatchProperty([InAttribute()] NB_BACKUP_PATCH_PROPERTY eType, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(9)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetPatchProperty([InAttribute()] NB_BACKUP_PATCH_PROPERTY eType);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(10)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object IsPopupRestrictionDialog([MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue1);
        
        /// <summary>
        /// isBlock uses the default COM marshalling for bool, which is VARIANT_BOOL. The result is
        /// a VARIANT rather than a status enum, so its type must be checked before casting.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(11)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object Abort([InAttribute()] bool isBlock);
        
        /// <summary>
        /// Takes both a select-all flag and a collection of selected items, and passes both
        /// unchanged to the native object. That object decides how the flag and the collection
        /// combine.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(12)]
        public virtual extern void SaveRestoreJobData([InAttribute()] READ_DATA_TYPES eType, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue, [InAttribute()] bool bSelectAll, [MarshalAs(UnmanagedType.IUnknown)] [InAttribute()] object pSelectedCollection);
        
        /// <summary>
        /// Both paths are marshalled as BSTRs, and a null string becomes a null BSTR. The result is
        /// an untyped VARIANT.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(13)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object ExtactNbiFromNba([MarshalAs(UnmanagedType.BStr)] [InAttribute()] string bstrNbaFilePath, [MarshalAs(UnmanagedType.BStr)] [InAttribute()] string bstrExtratTo);
        
        /// <summary>
        /// Adding or removing a handler is routed by the runtime to the COM event provider for
        /// _INBJobEvents. That provider advises or unadvises a sink on the native object's
        /// connection point.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _INBJobEvents_PreOpenBackupEventHandler PreOpenBackup;
        
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _INBJobEvents_PostOpenBackupEventHandler PostOpenBackup;
    }
    
    /// <summary>
    /// The values follow the native numbering. 9 is not defined, so casting a native integer of 9
    /// yields an unnamed value rather than an error.
    /// </summary>
    public enum JobStatus {
        
        eJobNoStatus = 0,
        
        eJobStarted = 1,
        
        eJobCompleted = 2,
        
        eJobFailed = 3,
        
        eJobMissed = 4,
        
        eJobPaused = 5,
        
        eJobRunning = 6,
        
        eJobHalted = 7,
        
        eJobCanceled = 8,
        
        eJobPartialCompleted = 10,
        
        eJobComputerShutDown = 11,
    }
    
    /// <summary>
    /// The values are not contiguous: 3, 8 and 9 are unused. Code must not step through the range
    /// arithmetically or use the numeric value as an array index.
    /// </summary>
    public enum JobType {
        
        eJobOnce = 0,
        
        eJobDaily = 1,
        
        eJobWeekly = 2,
        
        eJobMonthly = 4,
        
        eJobOnIdle = 5,
        
        eJobAtSystemStart = 6,
        
        eJobAtLogon = 7,
        
        eJobNoType = 10,
        
        eJobOnDirChange = 11,
        
        eJobAutoBackup = 12,
        
        eJobFileRestore = 13,
        
        eJobDelete = 14,
        
        eJobCreateBootDisc = 15,
        
        eJobDriveRestore = 16,
        
        eJobFileVerify = 17,
        
        eJobDriveVerify = 18,
        
        eJobDriveClone = 19,
        
        eJobSynchronize = 20,
        
        eJobCreateFiles = 21,
        
        eJobCreateSyncClient = 22,
        
        eJobCreateAutoBackupClient = 23,
        
        eJobImport = 24,
        
        eJobExport = 25,
        
        eJobOnPlugDeviceIn = 26,
        
        eJobMergeDriveBackup = 27,
        
        eJobOneClickBackup = 28,
        
        eJobHourly = 29,
        
        eJobMonthlyDOW = 30,
        
        eJobContinuousFileBackup = 31,
        
        eJobMergeFileBackup = 32,
    }
    
    public enum LOG_ICON_TYPE {
        
        eIconInfo = 0,
        
        eIconError = 1,
        
        eIconWarning = 2,
        
        eIconQuestion = 3,
        
        eIconDrive = 4,
        
        eIconFile = 5,
        
        eIconUnspecified = 6,
    }
    
    /// <summary>
    /// Failure has the value 0, so a default-initialized LoadDrivesInfoResult reads as
    /// eLoadDrivesInfoFail.
    /// </summary>
    public enum LoadDrivesInfoResult {
        
        eLoadDrivesInfoFail = 0,
        
        eLoadDrivesInfoSucceed = 1,
        
        eLoadDrivesInfoRightsError = 2,
    }
    
    public enum LogTypeID {
        
        eDetailedLogForUser = 0,
        
        eDetailedLogForDev = 1,
    }
    
    /// <summary>
    /// eNone is 0, so an unset Medium_Type field defaults to eNone.
    /// </summary>
    public enum Medium_Type {
        
        eNone = 0,
        
        eHDD = 1,
        
        eCD = 2,
        
        eFTP = 3,
        
        eTape = 4,
        
        eOnlineStorage = 5,
        
        eNetwork = 6,
        
        eRemoveable = 7,
    }
    
    /// <summary>
    /// A native collection whose count and indexes are 64-bit unsigned values and whose elements
    /// are VARIANTs. Creating one with new gives a COM object that can be passed where the
    /// property-bag classes take an IUnknown collection.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("E2C2C754-98C1-4CAB-9C12-5D2DC26885B2")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    public class NBCollectionClass : INBCollection, NBCollection {
        
        /// <summary>
        /// The count is a ulong, so comparing it with an int index requires a cast. A loop such as
        /// for (ulong i = 0; i &lt; count; i++) does not run when the count is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1)]
        public virtual extern ulong GetCount();
        
        /// <summary>
        /// Returns the element as a VARIANT boxed in object. The native object decides what happens
        /// on an out-of-range index, and a failing HRESULT from it surfaces as a COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(2)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object At([InAttribute()] ulong uIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(3)]
        public virtual extern void Add([MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(4)]
        public virtual extern void Remove([InAttribute()] ulong uIndex);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(5)]
        public virtual extern void Clear();
    }
    
    /// <summary>
    /// eNoBackup, at 7, sits between eFileSync and eFileSmartBackup, so it cannot serve as an upper
    /// bound for the backup kinds.
    /// </summary>
    public enum NBBackupType {
        
        eFileNormalBackup = 0,
        
        eFileIncrementalBackup = 1,
        
        eFileUpdateBackup = 2,
        
        eFileDifferentialBackup = 3,
        
        eDriveNormalBackup = 4,
        
        eDriveIncrementalBackup = 5,
        
        eFileSync = 6,
        
        eNoBackup = 7,
        
        eFileSmartBackup = 8,
    }
    
    /// <summary>
    /// Apart from eNBDeleteNone = 0, the values are distinct powers of two and can be combined with
    /// bitwise OR. The enum lacks [Flags], so ToString prints a combined value such as 3 as a
    /// number. Membership must be tested with bitwise AND, not equality.
    /// </summary>
    public enum NBDeleteType {
        
        eNBDeleteNone = 0,
        
        eNBDeleteHistory = 1,
        
        eNBDeleteContents = 2,
        
        eNBDeleteAllDays = 4,
        
        eNBDeleteDependents = 8,
        
        eNBDeleteThisDay = 16,
    }
    
    /// <summary>
    /// A coclass offering start-up and shutdown, a query entry point, password conversion and five
    /// events. Its event interface is named in ComSourceInterfaces in the same
    /// double-null-terminated format used by JobDataClass.
    /// </summary>
    [ComImportAttribute()]
    [ComSourceInterfacesAttribute("RenviDor._IZenraRioEvents\0\0")]
    [GuidAttribute("45632D94-A8C2-474F-924E-3F643D943C38")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    public class ZenraRioClass : IZenraRio, ZenraRio, _IZenraRioEvents_Event {
        
        /// <summary>
        /// InitInstance and ExitInstance report their outcome as a bool, marshalled as
        /// VARIANT_BOOL, rather than by throwing. A false result must be checked by the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1)]
        public virtual extern bool InitInstance([MarshalAs(UnmanagedType.BStr)] string bstrLanguageName, [MarshalAs(UnmanagedType.BStr)] string bstrThreeLetterWindowsLanguageName);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(2)]
        public virtual extern bool ExitInstance();
        
        /// <summary>
        /// A single dispatch point: eType selects the query and vParam carries its argument as a
        /// VARIANT. The CLR type of the result varies with eType.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(3)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object ExecuteQuery([InAttribute()] QUERY_TYPE eType, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vParam);
        
        /// <summary>
        /// Both password methods take and return BSTRs, and a null string marshals as a null BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(4)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string EncryptPassword([MarshalAs(UnmanagedType.BStr)] string password);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(5)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string DecryptPassword([MarshalAs(UnmanagedType.BStr)] string password);
        
        /// <summary>
        /// Each of the five events subscribes through the _IZenraRioEvents connection point. A
        /// handler added here stays connected until it is removed.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _IZenraRioEvents_PreLoadDrivesInfoEventHandler PreLoadDrivesInfo;
        
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _IZenraRioEvents_PostLoadDrivesInfoEventHandler PostLoadDrivesInfo;
        
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _IZenraRioEvents_UpdateContentsEventHandler UpdateContents;
        
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _IZenraRioEvents_ImportExportJobStatusEventHandler ImportExportJobStatus;
        
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _IZenraRioEvents_UPnPDeviceFoundEventHandler UPnPDeviceFound;
    }
    
    /// <summary>
    /// The values are powers of two, like NBDeleteType, so list kinds can be combined with bitwise
    /// OR. There is no [Flags] here either, so membership must be tested with bitwise AND.
    /// </summary>
    public enum NBHistoryListType {
        
        eNBListNone = 0,
        
        eNBListDatabase = 1,
        
        eNBListDriveBackup = 2,
        
        eNBListFileBackup = 4,
        
        eNBListSync = 8,
        
        eNBListJob = 16,
        
        eNBLocalBackups = 32,
        
        eNBCacheData = 64,
        
        eNBOneClickBackups = 128,
    }
    
    /// <summary>
    /// The smallest property bag: it only gets and sets VARIANT values keyed by
    /// NB_NBKEYVALUEITEM_PROPERTY_TYPE, with no collections.
    /// </summary>
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("2A393878-56E5-436C-B7F7-A0BD6345DDD9")]
    public class NBKeyValueItemClass : INBKeyValueItem, NBKeyValueItem {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProperty([InAttribute()] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(2)]
        public virtual extern void SetProperty([InAttribute()] NB_NBKEYVALUEITEM_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue);
    }
    
    /// <summary>
    /// Has the same four-method shape as IPreferences, getting and setting properties and
    /// collections, but keyed by the profile enums and with no Save.
    /// </summary>
    [ComImportAttribute()]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [GuidAttribute("4FC6528B-EAD8-4369-A47B-2C38F5C8FE97")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class NBProfileClass : INBProfile, NBProfile {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProperty([InAttribute()] NB_PROFILE_PROPERTY_TYPE eType);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(2)]
        public virtual extern void SetProperty([InAttribute()] NB_PROFILE_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(3)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([InAttribute()] NB_PROFILE_COLLECTION_TYPE eType);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(4)]
        public virtual extern void SetCollection([InAttribute()] NB_PROFILE_COLLECTION_TYPE eType, [MarshalAs(UnmanagedType.IUnknown)] [InAttribute()] object pCollection);
    }
    
    [ComImportAttribute()]
    [GuidAttribute("4B5F2C03-9FE4-4714-A099-542B766A1898")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class NBReasonClass : INBReason, NBReason {
        
        /// <summary>
        /// This parameterless GetType hides System.Object.GetType on variables typed NBReasonClass,
        /// so calling it invokes the COM method and returns a VARIANT. To get the CLR type, call
        /// GetType through a reference typed as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetType();
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(2)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetValue();
    }
    
    /// <summary>
    /// Unlike the other property bags, this class numbers SetProperty as DispId 1 and GetProperty
    /// as 2, and puts SetCollection before GetCollection. Late-bound callers must not assume the
    /// order used elsewhere.
    /// </summary>
    [ComImportAttribute()]
    [GuidAttribute("D7D5729B-0FDA-4D75-B13B-EF903C177AD5")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfacesAttribute("RenviDor._INBRemoteHostEvents\0\0")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    public class NBRemoteHostClass : INBRemoteHost, NBRemoteHost, _INBRemoteHostEvents_Event {
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(1)]
        public virtual extern void SetProperty([InAttribute()] NB_REMOTE_HOST_PROPERTY_TYPE eType, [MarshalAs(UnmanagedType.Struct)] [InAttribute()] object vValue);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(2)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetProperty([InAttribute()] NB_REMOTE_HOST_PROPERTY_TYPE eType);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(3)]
        public virtual extern void SetCollection([InAttribute()] NB_REMOTE_HOST_COLLECTION_TYPE eType, [MarshalAs(UnmanagedType.IUnknown)] [InAttribute()] object pCollection);
        
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(4)]
        [return: MarshalAs(UnmanagedType.IUnknown)]
        public virtual extern object GetCollection([InAttribute()] NB_REMOTE_HOST_COLLECTION_TYPE eType);
        
        /// <summary>
        /// Runs the operation selected by eType and returns nothing. Any result has to come back
        /// through a failing HRESULT or through the events declared below.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispIdAttribute(5)]
        public virtual extern void Execute([InAttribute()] NB_REMOTE_HOST_OPERATION_TYPE eType);
        
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _INBRemoteHostEvents_UpdateStatusEventHandler UpdateStatus;
        
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _INBRemoteHostEvents_AddLogMsgEventHandler AddLogMsg;
        
        [method: MethodImpl(MethodImplOptions.InternalCall)]
        public virtual extern event _INBRemoteHostEvents_ShowDialogEventHandler ShowDialog;
    }
    
    /// <summary>
    /// The modes run contiguously from 0 to 6, and eNBSyncNone is the default value.
    /// </summary>
    public enum NBSyncType {
        
        eNBSyncNone = 0,
        
        eNBSyncSynchronize = 1,
        
        eNBSyncEcho = 2,
        
        eNBSyncSubscribe = 3,
        
        eNBSyncContribute = 4,
        
        eNBSyncCombine = 5,
        
        eNBSyncReverseContribute = 6,
    }
    
    public enum NB_BACKUPFILTERS_COLLECTION_TYPE {
        
        NB_BACKUPFILTERS_COLLECTION_EXTENSIONS = 0,
        
        NB_BACKUPFILTERS_COLLECTION_FILTERPROFILE = 1,
    }
    
    public enum NB_BACKUPFILTERS_PROPERTY_TYPE {
        
        NB_BACKUPFILTERS_PROPERTY_BACKUPFILTERSTYPE = 0,
        
        NB_BACKUPFILTERS_PROPERTY_STANDARDTYPE = 1,
        
        NB_BACKUPFILTERS_PROPERTY_NAME = 2,
        
        NB_BACKUPFILTERS_PROPERTY_SIZE = 3,
    }
    
    /// <summary>
    /// These are the keys that JobDataClass.SetPatchProperty and GetPatchProperty accept.
    /// </summary>
    public enum NB_BACKUP_PATCH_PROPERTY {
        
        NB_BACKUP_PATCH_PROPERTY_ISVALID = 0,
        
        NB_BACKUP_PATCH_PROPERTY_ORIGINALPATH = 1,
        
        NB_BACKUP_PATCH_PROPERTY_AMENDINGPATH = 2,
        
        NB_BACKUP_PATCH_PROPERTY_CLEAR = 3,
    }
    
    /// <summary>
    /// There is no member for 0, so default(NB_DLG_RESULT_TYPE) is an unnamed value. Values 1
    /// through 11 match the Win32 dialog command IDs IDOK through IDCONTINUE in number. Values 18
    /// to 24 are unused before NB_DLG_RESULT_APPLY = 25.
    /// </summary>
    public enum NB_DLG_RESULT_TYPE {
        
        NB_DLG_RESULT_OK = 1,
        
        NB_DLG_RESULT_CANCEL = 2,
        
        NB_DLG_RESULT_ABORT = 3,
        
        NB_DLG_RESULT_RETRY = 4,
        
        NB_DLG_RESULT_IGNORE = 5,
        
        NB_DLG_RESULT_YES = 6,
        
        NB_DLG_RESULT_NO = 7,
        
        NB_DLG_RESULT_CLOSE = 8,
        
        NB_DLG_RESULT_HELP = 9,
        
        NB_DLG_RESULT_TRYAGAIN = 10,
        
        NB_DLG_RESULT_CONTINUE = 11,
        
        NB_DLG_RESULT_YESTOALL = 12,
        
        NB_DLG_RESULT_PEER_DENY = 13,
        
        NB_DLG_RESULT_PEER_ACCEPT = 14,
        
        NB_DLG_RESULT_PEER_ALWAYS_ACCEPT = 15,
        
        NB_DLG_RESULT_USER_LOGIN_OK = 16,
        
        NB_DLG_RESULT_USER_LOGIN_CANCEL = 17,
        
        NB_DLG_RESULT_APPLY = 25,
    }
    
    /// <summary>
    /// There is only one member, so 0 is both the default value and the only valid key.
    /// </summary>
    public enum NB_DRIVEBACKUPITEM_COLLECTION_TYPE {
        
        NB_DRIVEBACKUPITEM_COLLECTION_DRIVE = 0,
    }
}
