/*
 * Enums shared with the COM layer, plus the .NET delegate types for its dispatch events. Each
 * delegate has the same parameters as the event method it matches in the event interfaces, and
 * ComVisible(false) keeps the delegates out of COM's view.
 */
using System.Runtime.InteropServices;

namespace RenviDor
{
	/// <summary>
	/// Every member except RD_DEFAULT is a distinct power of two, so flags can be combined with
	/// bitwise OR. For example, RD_READ_CONFIG | RD_READ_CONFIG_FILE_BACKUP gives 0x4 | 0x20 =
	/// 0x24, and RD_DEFAULT (0) sets no bit.
	/// </summary>
	public enum READ_DATA_TYPES
	{
		RD_DEFAULT = 0x0,
		RD_READ_BACKUP_TREE = 0x1,
		RD_NOT_CHANGE_VERSION = 0x2,
		RD_READ_CONFIG = 0x4,
		RD_READ_CONFIG_SMART_BACKUP = 0x8,
		RD_READ_CONFIG_ONLINE_BACKUP = 0x10,
		RD_READ_CONFIG_FILE_BACKUP = 0x20,
		RD_READ_CONFIG_DRIVE_BACKUP = 0x40,
		RD_READ_CONFIG_RESTORE_FILE = 0x80,
		RD_READ_CONFIG_SYNC_FILE = 0x100,
		RD_READ_CONFIG_RESTORE_DRIVE = 0x200,
		RD_READ_CONFIG_CREATE_FILES = 0x400,
		RD_READ_CONFIG_ONLINE_SYNCHRONIZE = 0x800,
		RD_WRITE_TEMPLATE_FILE = 0x1000,
		RD_OPEN_BACKUP_FOR_RESTORE = 0x2000,
		RD_READ_CONFIG_ONE_CLICK_BACKUP = 0x4000,
		RD_READ_NO_PARTITION_LIST = 0x8000,
		RD_READ_WRITE_FOR_RESTORE = 0x10000,
		READ_ALL_SAVED_DATA = 0x20000,
		READ_DATA_ARCHIVE = 0x40000
	}

    /// <summary>
    /// Matches _IZenraRioEvents.PreLoadDrivesInfo, DispId 1, which takes no arguments.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IZenraRioEvents_PreLoadDrivesInfoEventHandler();
    [ComVisible(false)]
    public delegate void _IZenraRioEvents_PostLoadDrivesInfoEventHandler(
        LoadDrivesInfoResult eResult);
    /// <summary>
    /// Matches UpdateContents, DispId 3. The four counts are 64-bit longs, so totals above the
    /// 32-bit range still fit.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IZenraRioEvents_UpdateContentsEventHandler(
        long i64NoOfFiles, 
        long i64TotalSize, 
        long i64TotalFiles, 
        long i64TotalFolders, 
        bool bFinish);
    /// <summary>
    /// The job file path arrives as a BSTR and is converted to a .NET string before the handler
    /// runs.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IZenraRioEvents_ImportExportJobStatusEventHandler(
        long i64SuccessfulFiles, 
        long i64FailedFiles, 
        bool bFinish, 
        [MarshalAs(UnmanagedType.BStr)] 
        string bstrJobFilePath);
    [ComVisible(false)]
    public delegate void _IZenraRioEvents_UPnPDeviceFoundEventHandler();

    /// <summary>
    /// Matches _INBJobEvents: the pre-open event carries nothing, and the post-open event carries
    /// an NB_ERROR_CODE.
    /// </summary>
    [ComVisible(false)]
    public delegate void _INBJobEvents_PreOpenBackupEventHandler();
    [ComVisible(false)]
    public delegate void _INBJobEvents_PostOpenBackupEventHandler(
        NB_ERROR_CODE eResult);
 
    /// <summary>
    /// Matches _IHistoryListEvents, DispIds 1 and 2.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IHistoryListEvents_PreLoadBackupsEventHandler();
    [ComVisible(false)]
    public delegate void _IHistoryListEvents_PostLoadBackupsEventHandler(
        NB_ERROR_CODE eResult);

    [ComVisible(false)]
    public delegate void _INBRemoteHostEvents_UpdateStatusEventHandler(
        NB_REMOTE_HOST_PROPERTY_TYPE eType);
    /// <summary>
    /// Both text arguments are BSTRs converted to strings. uResID is unsigned, so it holds values
    /// from 0 to 4294967295.
    /// </summary>
    [ComVisible(false)]
    public delegate void _INBRemoteHostEvents_AddLogMsgEventHandler(
        [MarshalAs(UnmanagedType.BStr)] string bstrLogMsg, 
        [MarshalAs(UnmanagedType.BStr)] string bstrMsgTime, 
        LOG_ICON_TYPE eIconType, 
        uint uResID);
    /// <summary>
    /// pResult is passed by reference in and out, so a value the handler assigns travels back to
    /// the COM caller that raised the event.
    /// </summary>
    [ComVisible(false)]
    public delegate void _INBRemoteHostEvents_ShowDialogEventHandler(
        NB_REMOTE_HOST_PROPERTY_TYPE eType, 
        [MarshalAs(UnmanagedType.Struct)] object variant, 
        [ComAliasName("RenviDor.NB_DLG_RESULT_TYPE")] 
        [In, Out] 
        ref NB_DLG_RESULT_TYPE pResult);

    /// <summary>
    /// No member has an explicit value, so numbering starts at 0 and steps by one.
    /// NB_REMOTE_HOST_PROPERTY_NONE is 0, NB_REMOTE_HOST_OPERATION_SUCCEEDED is 6, and
    /// NB_REMOTE_HOST_PROPERTY_EMAIL_FAILED_BEHIND_PROXY is 14. Inserting a member mid-list shifts
    /// every later number.
    /// </summary>
    public enum NB_REMOTE_HOST_PROPERTY_TYPE
    {
	    NB_REMOTE_HOST_PROPERTY_NONE,
	    NB_REMOTE_HOST_PROPERTY_FILE_VIEW,
	    NB_REMOTE_HOST_PROPERTY_FOLDER_VIEW,
	    NB_REMOTE_HOST_PROPERTY_ITEM_PATH,
	    NB_REMOTE_HOST_PROPERTY_PROFILE,
	    NB_REMOTE_HOST_PROPERTY_GET_ITEM_LIST,
	    NB_REMOTE_HOST_OPERATION_SUCCEEDED,
	    NB_REMOTE_HOST_OPERATION_FAILED,
	    NB_REMOTE_HOST_PROPERTY_EMAIL_PROFILE,
	    NB_REMOTE_HOST_PROPERTY_EMAIL_SUCCEEDED,
	    NB_REMOTE_HOST_PROPERTY_EMAIL_FAILED,
	    NB_REMOTE_HOST_SHOW_SSH_NEW_HOST_DLG,
	    NB_REMOTE_HOST_SHOW_SSH_CHANGED_HOST_DLG,
	    NB_REMOTE_HOST_NB_SHOW_CERT_VERF_DLG,
	    NB_REMOTE_HOST_PROPERTY_EMAIL_FAILED_BEHIND_PROXY
    }

	/// <summary>
	/// Implicit values: eProxyTypeLocal is 0 and eProxyTypeSystem is 1.
	/// </summary>
	public enum PROXY_TYPE
	{
		eProxyTypeLocal,
		eProxyTypeSystem
	}

	/// <summary>
	/// Implicit values run from eProxyNone at 0 to eProxySocksV5 at 5.
	/// </summary>
	public enum PROXY_SERVER_TYPE
	{
		eProxyNone,
		eProxyFtp,
		eProxyHttp,
		eProxySocksV4,
		eProxySocksV4A,
		eProxySocksV5
	}

	public enum SERVER_TYPE
	{
		/// <summary>
		/// Starting at -1 makes eTypeFTP 0, eTypeSSH 4 and eTypeHTTPS 8, so a zero value means FTP,
		/// not none.
		/// </summary>
		eTypeNone = -1,
		eTypeFTP,
		eTypeImplicitSSL,
		eTypeExplicitSSL,
		eTypeExplicitTLS,
		eTypeSSH,
		eTypeSamba,
        eTypeOnline,
        eTypeHTTP,
        eTypeHTTPS
	}

    public enum PATHLIST_TYPE
    {
        /// <summary>
        /// UnKnown is -1 and Custom is 0. Documents follows Personal (1) as 2, so AllLocalFiles
        /// ends up at 6.
        /// </summary>
        UnKnown = -1,
        Custom = 0,
        Personal = 1,
        Documents,
        Music,
        Images,
		Videos,
		AllLocalFiles
    }

	public enum STANDARD_FILTER_TYPE
	{
		/// <summary>
		/// Implicit values from 0, so eStandardFilterTypeSysPaths is 8 and the last member is 10.
		/// </summary>
		eStandardFilterTypeNone,
		eStandardFilterTypePictures,
		eStandardFilterTypeWordDocs,
		eStandardFilterTypeMSOfficeDocs,
		eStandardFilterTypePredefList,
		eStandardFilterTypeDocs,
		eStandardFilterTypeMusic,
		eStandardFilterTypeVideos,
		eStandardFilterTypeSysPaths,
		eStandardFilterTypeIncludePaths,
		eStandardFilterTypeApplicatoinData,
	};

	/// <summary>
	/// Enumeration of the shutdown types
	/// </summary>
	public enum SHUTDOWN_TYPE
	{
		/// <summary>
		/// eShutdownOnSuccess is 1 and eShutdownAllCases is 2, following on from 0.
		/// </summary>
		eShutdownNone	= 0,
		eShutdownOnSuccess,
		eShutdownAllCases
	};

	public enum VERIFY_BACKUP_METHOD
	{
		/// <summary>
		/// Counting from 0, eContentsVerify is 3 and eVerifyWithoutSrc is 5.
		/// </summary>
		eNoneVerify	= 0,
		eCRCVerify,
		eModifiedDateVerify,
		eContentsVerify,
		eSectorBySectorVerify,
		eVerifyWithoutSrc
	};

	/// <summary>
	/// Enumeration of the types of scripts
	/// </summary>
	public enum Script_Type
	{
		eNoScriptType	= 0, // No script to be executed 
		eReadFromFilePath,	// script has to be read from file from the path specified
		eCompleteScript 	// script has to be executed directly without reading from file
	};

	/// <summary>
	/// Enumeration of execution time for script
	/// </summary>
	public enum Script_ExecTime
	{
		eNoScript	= 0, // No script to be executed 
		eRunBeforeProcess,	// script has to be executed before process
		eRunAfterProcess,	// script has to be executed after process
		eRunBeforeAndAfter 	// script has to be executed before and after process
	};

    /// <summary>
    /// Values are explicit and leave gaps: 4, 5, 7 and 0xA to 0xC have no member. Casting an
    /// integer in a gap gives an unnamed value rather than an error.
    /// </summary>
    public enum QUERY_TYPE
    {
		QUERY_GET_MEDIA_TYPE						= 0x00000000,
		QUERY_GET_DRIVE_LIST						= 0x00000001,
        QUERY_START_CONTENTS_PROCESS				= 0x00000002,
		QUERY_STOP_CONTENTS_PROCESS					= 0x00000003,
		QUERY_IS_DRIVE_LOADED						= 0x00000006,
		QUERY_START_FORMATTING						= 0x00000008,
		QUERY_STOP_FORMATTING						= 0x00000009,
		QUERY_GET_CURRENT_CULTURE					= 0x0000000D,
		QUERY_GET_DRIVE_TYPE						= 0x0000000E,
		QUERY_GET_ADVERTISING_URL					= 0x0000000F,
		QUERY_GET_BIU_TEAM_LIST						= 0x00000010,
        QUERY_START_CONVERTING						= 0x00000011,
        QUERY_STOP_CONVERTING						= 0x00000012,
		QUERY_GET_DEVICE_TOTAL_SIZE					= 0x00000013,
		QUERY_GET_DEVICE_FREE_SIZE					= 0x00000014,
		QUERY_IS_DRIVERS_INSTALLED					= 0x00000015,
		QUERY_IS_DRIVERS_USABLE						= 0x00000016,
		QUERY_GET_NETWORK_DRIVE_LABEL				= 0x00000017,
		QUERY_GET_DRIVERS_VERSION					= 0x00000018,
		QUERY_NOT_ADMIN_AND_UAC_OFF					= 0x00000019,
		QUERY_START_SERVICE							= 0x0000001A,
    }

    public enum WorkType
    {	
        /// <summary>
        /// Every value from 0 to 22 is written explicitly and used once, with eNoWorkType last at
        /// 22. Reordering the lines therefore does not renumber anything.
        /// </summary>
        eWorkFileNormalBackup			= 0,
	    eWorkFileIncrementalBackup		=	1,
	    eWorkFileUpdateBackup			=	2,
	    eWorkFileDifferentialBackup		=	3,
	    eWorkDriveBackup				=	4,
	    eWorkDriveIncrementalBackup		=	5,
	    eWorkOnlineBackup				=	6,
	    eWorkLocalBackup				=	7,
	    eWorkOnlineDelete				=	8,
	    eWorkDriveRestore				=	9,
	    eWorkDriveVerify				=	10,
	    eWorkDriveMerge					=	11,
	    eWorkFileVerify					=	12,
	    eWorkFileRestore				=	13,
	    eWorkOnlineRestore				=	14,
	    eWorkLocalRestore				=	15,
	    eWorkCreateFiles				=	16,
        eWorkCreateBootDisc             =  17,
        eWorkCreateSyncClient			=	18,
        eWorkOnlineSynchronize			=	19,
        eWorkSync						=	20,
        eWorkDeleteFiles                =   21,
        eNoWorkType                     =	22
    }

	public enum THREAD_PRIORITY
	{
		/// <summary>
		/// Implicit values: LOW is 0, NORMAL is 1 and HIGH is 2.
		/// </summary>
		NB_THREAD_PRIORITY_LOW,
		NB_THREAD_PRIORITY_NORMAL,
		NB_THREAD_PRIORITY_HIGH
	}
}
