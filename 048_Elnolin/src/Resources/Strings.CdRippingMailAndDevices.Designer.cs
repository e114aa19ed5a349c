namespace Elnolin.Resources
{
	internal static partial class Strings
	{
		/// <summary>
		/// Skip
		/// </summary>
		public static string IDS_SKIP => Sdk.Resources.StringLoader.LoadString("IDS_SKIP");

		/// <summary>
		/// Skip the remaining files
		/// </summary>
		public static string IDS_SKIP_ALL_FILE => Sdk.Resources.StringLoader.LoadString("IDS_SKIP_ALL_FILE");

		/// <summary>
		/// Importing Media
		/// </summary>
		public static string IDS_IMPORTPROCESS_IMPORTING_MEDIA => Sdk.Resources.StringLoader.LoadString("IDS_IMPORTPROCESS_IMPORTING_MEDIA");

		/// <summary>
		/// Finding Media Files
		/// </summary>
		public static string IDS_FINDING_MEDIA_FILES => Sdk.Resources.StringLoader.LoadString("IDS_FINDING_MEDIA_FILES");

		/// <summary>
		/// Finding media files on device
		/// </summary>
		public static string IDS_FINDING_MEDIA_FILES_ON_DEVICE => Sdk.Resources.StringLoader.LoadString("IDS_FINDING_MEDIA_FILES_ON_DEVICE");

		/// <summary>
		/// Generating thumbnails
		/// </summary>
		public static string IDS_GENERATING_THUMBNAILS => Sdk.Resources.StringLoader.LoadString("IDS_GENERATING_THUMBNAILS");

		/// <summary>
		/// Get movie detail information.
		/// </summary>
		public static string IDS_GET_MOVIES_INFO => Sdk.Resources.StringLoader.LoadString("IDS_GET_MOVIES_INFO");

		/// <summary>
		/// File name or file path uses non-English character(s),file can not be playbacked or imported.
		/// </summary>
		public static string IDS_QUESTION_ODD_MESSAGE => Sdk.Resources.StringLoader.LoadString("IDS_QUESTION_ODD_MESSAGE");

		/// <summary>
		/// do you want to import it to library anyway?
		/// </summary>
		public static string IDS_QUESTION_ODD_IMPORT => Sdk.Resources.StringLoader.LoadString("IDS_QUESTION_ODD_IMPORT");

		/// <summary>
		/// do you want to play it anyway?
		/// </summary>
		public static string IDS_QUESTION_ODD_PLAYBACK => Sdk.Resources.StringLoader.LoadString("IDS_QUESTION_ODD_PLAYBACK");

		/// <summary>
		/// Shuffle Play My Music
		/// </summary>
		public static string IDS_JUMPLIST_SHFFLEPLAY_MUSIC => Sdk.Resources.StringLoader.LoadString("IDS_JUMPLIST_SHFFLEPLAY_MUSIC");

		/// <summary>
		/// Resume last playback
		/// </summary>
		public static string IDS_JUMPLIST_RESUM_PLAYBACK => Sdk.Resources.StringLoader.LoadString("IDS_JUMPLIST_RESUM_PLAYBACK");

		/// <summary>
		/// Resume last playlist
		/// </summary>
		public static string IDS_JUMPLIST_RESUME_PLAYLIST => Sdk.Resources.StringLoader.LoadString("IDS_JUMPLIST_RESUME_PLAYLIST");

		/// <summary>
		/// Resume last slideshow
		/// </summary>
		public static string IDS_JUMPLIST_RESUME_SLIDESHOW => Sdk.Resources.StringLoader.LoadString("IDS_JUMPLIST_RESUME_SLIDESHOW");

		/// <summary>
		/// New playlist
		/// </summary>
		public static string IDS_JUMPLIST_NEW_PLAYLIST => Sdk.Resources.StringLoader.LoadString("IDS_JUMPLIST_NEW_PLAYLIST");

		/// <summary>
		/// New slideshow
		/// </summary>
		public static string IDS_JUMPLIST_NEW_SLIDESHOW => Sdk.Resources.StringLoader.LoadString("IDS_JUMPLIST_NEW_SLIDESHOW");

		/// <summary>
		/// Enter!
		/// </summary>
		public static string IDS_ENTER => Sdk.Resources.StringLoader.LoadString("IDS_ENTER");

		public static string IDS_CD_PLAYERMENU_TOOLTIP => Sdk.Resources.StringLoader.LoadString("IDS_CD_PLAYERMENU_TOOLTIP");

		/// <summary>
		/// Get Information from online
		/// </summary>
		public static string IDS_CD_GRACENOTE_TOOLTIP => Sdk.Resources.StringLoader.LoadString("IDS_CD_GRACENOTE_TOOLTIP");

		/// <summary>
		/// Start Audio CD Ripping
		/// </summary>
		public static string IDS_CD_START_RIPPING_TOOLTIP => Sdk.Resources.StringLoader.LoadString("IDS_CD_START_RIPPING_TOOLTIP");

		/// <summary>
		/// Ripping Options
		/// </summary>
		public static string IDS_CD_GRACENOTE_OPTIONS_TOOLTIP => Sdk.Resources.StringLoader.LoadString("IDS_CD_GRACENOTE_OPTIONS_TOOLTIP");

		/// <summary>
		/// Album X tracks AA min BB sec
		/// </summary>
		public static string IDS_CD_TITLETIME_TOOLTIP => Sdk.Resources.StringLoader.LoadString("IDS_CD_TITLETIME_TOOLTIP");

		/// <summary>
		/// Track
		/// </summary>
		public static string IDS_CD_TRACKNAME_DEFAULT => Sdk.Resources.StringLoader.LoadString("IDS_CD_TRACKNAME_DEFAULT");

		/// <summary>
		/// Album+Name+not+found
		/// </summary>
		public static string IDS_CD_DIRECTORY_DISC_DEFAULT => Sdk.Resources.StringLoader.LoadString("IDS_CD_DIRECTORY_DISC_DEFAULT");

		/// <summary>
		/// Repeat Off
		/// </summary>
		public static string IDS_CD_REPEAT_OFF => Sdk.Resources.StringLoader.LoadString("IDS_CD_REPEAT_OFF");

		/// <summary>
		/// Repeat Track
		/// </summary>
		public static string IDS_CD_REPEAT_TRACK => Sdk.Resources.StringLoader.LoadString("IDS_CD_REPEAT_TRACK");

		/// <summary>
		/// Repeat All
		/// </summary>
		public static string IDS_CD_REPEAT_ALL => Sdk.Resources.StringLoader.LoadString("IDS_CD_REPEAT_ALL");

		/// <summary>
		/// Ripping
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_HEADER => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_HEADER");

		/// <summary>
		/// Output directory
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_OUTPUT_DIRECTORY => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_OUTPUT_DIRECTORY");

		/// <summary>
		/// Browse...
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_BROWSE => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_BROWSE");

		/// <summary>
		/// Read Speed
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_READ_SPEED => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_READ_SPEED");

		/// <summary>
		/// Maximum (recommended for audio media)
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_MAX_SPEED => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_MAX_SPEED");

		/// <summary>
		/// Optimal
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_OPTIMAL_SPEED => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_OPTIMAL_SPEED");

		/// <summary>
		/// File format
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_FILE_FORMAT => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_FILE_FORMAT");

		/// <summary>
		/// MP3
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_FORMAT_MP3 => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_FORMAT_MP3");

		/// <summary>
		/// AAC
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_FORMAT_AAC => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_FORMAT_AAC");

		/// <summary>
		/// FLAC
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_FORMAT_FLAC => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_FORMAT_FLAC");

		/// <summary>
		/// MP3 files (*.mp3)|*.mp3
		/// </summary>
		public static string IDS_OPTIONDLG_CDRIPPING_FILEFORMAT_MP3 => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_CDRIPPING_FILEFORMAT_MP3");

		/// <summary>
		/// AAC files (*.aac)|*.aac
		/// </summary>
		public static string IDS_OPTIONDLG_CDRIPPING_FILEFORMAT_AAC => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_CDRIPPING_FILEFORMAT_AAC");

		/// <summary>
		/// FLAC files (*.flac)|*.flac
		/// </summary>
		public static string IDS_OPTIONDLG_CDRIPPING_FILEFORMAT_FLAC => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_CDRIPPING_FILEFORMAT_FLAC");

		/// <summary>
		/// Quality
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_OUTPUT_QUALITY => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_OUTPUT_QUALITY");

		/// <summary>
		/// Low
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_QUALITY_LOW => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_QUALITY_LOW");

		/// <summary>
		/// Medium
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_QUALITY_MEDIUM => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_QUALITY_MEDIUM");

		/// <summary>
		/// High
		/// </summary>
		public static string IDS_OPTIONDLG_RIPPING_QUALITY_HIGH => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_RIPPING_QUALITY_HIGH");

		/// <summary>
		/// Metadata
		/// </summary>
		public static string IDS_OPTIONDLG_METADATA_HEADER => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_METADATA_HEADER");

		/// <summary>
		/// Use Gracenote metadata
		/// </summary>
		public static string IDS_OPTIONDLG_METADATA_USE_GRACENOTE => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_METADATA_USE_GRACENOTE");

		/// <summary>
		/// Open browser to check for product information update
		/// </summary>
		public static string IDS_OPTIONDLG_METADATA_OPEN_BROWSER => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_METADATA_OPEN_BROWSER");

		/// <summary>
		/// Go to Gracenote
		/// </summary>
		public static string IDS_OPTIONDLG_METADATA_GRACENOTE_LINK => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_METADATA_GRACENOTE_LINK");

		/// <summary>
		/// Retrieve CD Information
		/// </summary>
		public static string IDS_CD_GET_INFORMATION => Sdk.Resources.StringLoader.LoadString("IDS_CD_GET_INFORMATION");

		/// <summary>
		/// Edit Metadata
		/// </summary>
		public static string IDS_CD_EDIT_METADATA => Sdk.Resources.StringLoader.LoadString("IDS_CD_EDIT_METADATA");

		/// <summary>
		/// Rip
		/// </summary>
		public static string IDS_CD_RIP => Sdk.Resources.StringLoader.LoadString("IDS_CD_RIP");

		/// <summary>
		/// Ripping
		/// </summary>
		public static string IDS_CD_STATUS_RIPPING => Sdk.Resources.StringLoader.LoadString("IDS_CD_STATUS_RIPPING");

		/// <summary>
		/// Remaining Time
		/// </summary>
		public static string IDS_CD_STATUS_REMAINING_TIME => Sdk.Resources.StringLoader.LoadString("IDS_CD_STATUS_REMAINING_TIME");

		/// <summary>
		/// Connecting to Gracenote....
		/// </summary>
		public static string IDS_CD_STATUS_CONNECTING => Sdk.Resources.StringLoader.LoadString("IDS_CD_STATUS_CONNECTING");

		/// <summary>
		/// Cancel
		/// </summary>
		public static string IDS_CD_BUTTON_CANCEL => Sdk.Resources.StringLoader.LoadString("IDS_CD_BUTTON_CANCEL");

		/// <summary>
		/// Retry
		/// </summary>
		public static string IDS_CD_BUTTON_RETRY => Sdk.Resources.StringLoader.LoadString("IDS_CD_BUTTON_RETRY");

		/// <summary>
		/// Continue
		/// </summary>
		public static string IDS_CD_BUTTON_COTINUE => Sdk.Resources.StringLoader.LoadString("IDS_CD_BUTTON_COTINUE");

		/// <summary>
		/// Stop
		/// </summary>
		public static string IDS_CD_BUTTON_STOP => Sdk.Resources.StringLoader.LoadString("IDS_CD_BUTTON_STOP");

		/// <summary>
		/// Burn &amp; Encode
		/// </summary>
		public static string IDS_CD_DIALOG_TITLE => Sdk.Resources.StringLoader.LoadString("IDS_CD_DIALOG_TITLE");

		/// <summary>
		/// Some files may not be burned due to disc error.
		/// </summary>
		public static string IDS_CD_DISC_ERROR_CONTENT => Sdk.Resources.StringLoader.LoadString("IDS_CD_DISC_ERROR_CONTENT");

		/// <summary>
		/// Not enough space to allow the files to be stored on the disc.
		/// </summary>
		public static string IDS_CD_DRIVE_FULL_CONTENT => Sdk.Resources.StringLoader.LoadString("IDS_CD_DRIVE_FULL_CONTENT");

		/// <summary>
		/// Are you sure you want to stop the Audio CD Ripping?
		/// </summary>
		public static string IDS_CD_CANCEL_CONTENT => Sdk.Resources.StringLoader.LoadString("IDS_CD_CANCEL_CONTENT");

		/// <summary>
		/// Buy Music Online
		/// </summary>
		public static string IDS_CD_BUY_MUSIC_ONLINE => Sdk.Resources.StringLoader.LoadString("IDS_CD_BUY_MUSIC_ONLINE");

		/// <summary>
		/// Data read or write error
		/// </summary>
		public static string IDS_DISC_INSTANTIATION_ERROR_HEADER => Sdk.Resources.StringLoader.LoadString("IDS_DISC_INSTANTIATION_ERROR_HEADER");

		/// <summary>
		/// The disc is not accessible or unreadable. Clean the disc or use a different disc.
		/// </summary>
		public static string IDS_DISC_INSTANTIATION_ERROR_CONTENT => Sdk.Resources.StringLoader.LoadString("IDS_DISC_INSTANTIATION_ERROR_CONTENT");

		/// <summary>
		/// Video Quality
		/// </summary>
		public static string IDS_OPTIONDLG_UPSCALING => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_UPSCALING");

		/// <summary>
		/// Upscaling ON (HD/Full HD)
		/// </summary>
		public static string IDS_OPTIONDLG_UPSCALING_ON => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_UPSCALING_ON");

		/// <summary>
		/// Split-Screen ON (DQS)
		/// </summary>
		public static string IDS_OPTIONDLG_SPLITSCREEN_ON => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_SPLITSCREEN_ON");

		/// <summary>
		/// Sharpening:
		/// </summary>
		public static string IDS_OPTIONDLG_SHARPENING_VALUE => Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_SHARPENING_VALUE");

		/// <summary>
		/// Info
		/// </summary>
		public static string IDS_INFO => Sdk.Resources.StringLoader.LoadString("IDS_INFO");

		public static string IDS_DISC_BD_VERSION_INFO1 => Sdk.Resources.StringLoader.LoadString("IDS_DISC_BD_VERSION_INFO1");

		public static string IDS_DISC_BD_VERSION_INFO2 => Sdk.Resources.StringLoader.LoadString("IDS_DISC_BD_VERSION_INFO2");

		public static string IDS_DISC_BD_VERSION_OPEN => Sdk.Resources.StringLoader.LoadString("IDS_DISC_BD_VERSION_OPEN");

		/// <summary>
		/// GeoTags
		/// </summary>
		public static string IDS_GEOTAGGING_COMMANDTEXT => Sdk.Resources.StringLoader.LoadString("IDS_GEOTAGGING_COMMANDTEXT");

		/// <summary>
		/// GeoTags
		/// </summary>
		public static string IDS_GEOTAGGING_HEADER => Sdk.Resources.StringLoader.LoadString("IDS_GEOTAGGING_HEADER");

		/// <summary>
		/// GeoTags for pictures
		/// </summary>
		public static string IDS_GEOTAGGING_COMMANDTOOLTIP => Sdk.Resources.StringLoader.LoadString("IDS_GEOTAGGING_COMMANDTOOLTIP");

		/// <summary>
		/// CoPilot - GeoTags
		/// </summary>
		public static string IDS_GEOTAGGING_TITLE => Sdk.Resources.StringLoader.LoadString("IDS_GEOTAGGING_TITLE");

		/// <summary>
		/// Back
		/// </summary>
		public static string IDS_GEOTAGGING_BACKBUTTONTEXT => Sdk.Resources.StringLoader.LoadString("IDS_GEOTAGGING_BACKBUTTONTEXT");

		/// <summary>
		/// Send original size files
		/// </summary>
		public static string IDS_MAIL_SEND_ORIGINALFILES => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_SEND_ORIGINALFILES");

		/// <summary>
		/// Send resize files
		/// </summary>
		public static string IDS_MAIL_SEND_RESIZEFILES => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_SEND_RESIZEFILES");

		public static string IDS_MAIL_SEND_TO_LARGESIZE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_SEND_TO_LARGESIZE");

		public static string IDS_MAIL_SEND_TO_MEDIUMSIZE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_SEND_TO_MEDIUMSIZE");

		public static string IDS_MAIL_SEND_TO_SMALLSIZE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_SEND_TO_SMALLSIZE");

		public static string IDS_MAIL_SEND_TO_SIZE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_SEND_TO_SIZE");

		/// <summary>
		/// Estimate file size when attached
		/// </summary>
		public static string IDS_MAIL_SEND_TO_ESTIMATESIZE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_SEND_TO_ESTIMATESIZE");

		/// <summary>
		/// Send to ...
		/// </summary>
		public static string IDS_MAIL_SEND_TO_PROMPT => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_SEND_TO_PROMPT");

		/// <summary>
		/// Subject
		/// </summary>
		public static string IDS_MAIL_SUBJECT => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_SUBJECT");

		public static string IDS_MAIL_ATTACHMENT_WARNING_CONTENT => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_ATTACHMENT_WARNING_CONTENT");

		public static string IDS_MAIL_FILE_WARNING_CONTENT => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_FILE_WARNING_CONTENT");

		/// <summary>
		/// Are you sure you want to send the email?
		/// </summary>
		public static string IDS_MAIL_WARNING_CONFIRM_CONTENT => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_WARNING_CONFIRM_CONTENT");

		public static string IDS_MAIL_WARNING_DLG_TITLE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_WARNING_DLG_TITLE");

		/// <summary>
		/// Email
		/// </summary>
		public static string IDS_MAIL_ERROR_DLG_TITLE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_ERROR_DLG_TITLE");

		/// <summary>
		/// The email could not be sent. Do you want to try again?
		/// </summary>
		public static string IDS_MAIL_ERROR_GERNERAL_FAILURE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_ERROR_GERNERAL_FAILURE");

		public static string IDS_MAIL_MAPI_USER_ABORT => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_MAPI_USER_ABORT");

		/// <summary>
		/// Failed to send e-mail. Please try again.
		/// </summary>
		public static string IDS_MAIL_FAILED_BY_TECHNICALREASONS => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_FAILED_BY_TECHNICALREASONS");

		/// <summary>
		/// The sending mail application did not accept the user name or password, or the logon might be insufficient for accessing the messaging subsystem. Please sign in and try again.
		/// </summary>
		public static string IDS_MAIL_LOGIN_FAILED => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_LOGIN_FAILED");

		public static string IDS_MAIL_INVAILED_NAME => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_INVAILED_NAME");

		public static string IDS_MAIL_NO_AVAILABLE_SPACE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_NO_AVAILABLE_SPACE");

		public static string IDS_MAIL_FREEUP_SPACE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_FREEUP_SPACE");

		public static string IDS_MAIL_INSUFFICIENT_MEMORY => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_INSUFFICIENT_MEMORY");

		public static string IDS_MAIL_FAILED_SEND_ATTACHMENT => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_FAILED_SEND_ATTACHMENT");

		public static string IDS_MAIL_TOO_LARGE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_TOO_LARGE");

		public static string IDS_MAIL_TOO_MANY_RECIPIENTS => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_TOO_MANY_RECIPIENTS");

		public static string IDS_MAIL_LIMIT_RECIPIENTS => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_LIMIT_RECIPIENTS");

		/// <summary>
		/// The message failed to send because the file has disappeared or is otherwise not available. Please check that the file exists and try again.
		/// </summary>
		public static string IDS_MAIL_FILE_NOT_AVAILABLE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_FILE_NOT_AVAILABLE");

		public static string IDS_MAIL_UNKNOWN_RECIPIENT => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_UNKNOWN_RECIPIENT");

		public static string IDS_MAIL_MESSAGE_NOT_AVAILABLE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_MESSAGE_NOT_AVAILABLE");

		public static string IDS_MAIL_TYPE_NOT_SUPPORT => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_TYPE_NOT_SUPPORT");

		public static string IDS_MAIL_MESSAGE_IN_USE => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_MESSAGE_IN_USE");

		public static string IDS_MAIL_SUBJECT2 => Sdk.Resources.StringLoader.LoadString("IDS_MAIL_SUBJECT2");

		/// <summary>
		/// Portable Devices
		/// </summary>
		public static string IDS_DEVICES_PORTABLE => Sdk.Resources.StringLoader.LoadString("IDS_DEVICES_PORTABLE");

		/// <summary>
		/// Eject
		/// </summary>
		public static string IDS_DEVICEEJECT_EJECT => Sdk.Resources.StringLoader.LoadString("IDS_DEVICEEJECT_EJECT");

		public static string IDS_DEVICEEJECT_WARNING_CONTENT => Sdk.Resources.StringLoader.LoadString("IDS_DEVICEEJECT_WARNING_CONTENT");

		/// <summary>
		/// Device information
		/// </summary>
		public static string IDS_DEVICE_MEMORY_CAPACITY_TITLE => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_MEMORY_CAPACITY_TITLE");

		/// <summary>
		/// {0} free of {1}, {2}
		/// </summary>
		public static string IDS_DEVICE_MEMORY_CAPACITY => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_MEMORY_CAPACITY");

		public static string IDS_DEVICE_MEMORY_CAPACITY_FILES => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_MEMORY_CAPACITY_FILES");

		/// <summary>
		/// File system: {0} &lt;LINE&gt; Free space: {1} GB of {2} GB
		/// </summary>
		public static string IDS_DEVICE_MEMORY_CAPACITY_FREETOTAL => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_MEMORY_CAPACITY_FREETOTAL");

		/// <summary>
		/// Internal Memory
		/// </summary>
		public static string IDS_DEVICE_INTERNAL_MEMORY_CAPACITY => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_INTERNAL_MEMORY_CAPACITY");

		/// <summary>
		/// Internal Memory
		/// </summary>
		public static string IDS_DEVICE_MULTI_INTERNAL_MEMORY_CAPACITY => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_MULTI_INTERNAL_MEMORY_CAPACITY");

		/// <summary>
		/// SD/MMC Card
		/// </summary>
		public static string IDS_DEVICE_EXTERNAL_MEMORY_CAPACITY => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_EXTERNAL_MEMORY_CAPACITY");

		/// <summary>
		/// SD/MMC Card
		/// </summary>
		public static string IDS_DEVICE_MULTI_EXTERNAL_MEMORY_CAPACITY => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_MULTI_EXTERNAL_MEMORY_CAPACITY");

		public static string IDS_DEVICE_MEMORY_NAME => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_MEMORY_NAME");

		public static string IDS_DEVICE_MEMORY_NAME_WITH_NUMBER => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_MEMORY_NAME_WITH_NUMBER");

		public static string IDS_DEVICE_EXTERNAL_MEMORY => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_EXTERNAL_MEMORY");

		public static string IDS_DEVICE_EXTERNAL_MEMORY_WITH_NUMBER => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_EXTERNAL_MEMORY_WITH_NUMBER");

		public static string IDS_DEVICE_INFO => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_INFO");

		public static string IDS_DEVICE_QUICK_IMPORT => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_QUICK_IMPORT");

		public static string IDS_DEVICE_INSTANT_IMPORT => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_INSTANT_IMPORT");

		public static string IDS_DEVICE_INDEX_DISABLED_PROMP => Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_INDEX_DISABLED_PROMP");

		/// <summary>
		/// Cancel
		/// </summary>
		public static string IDS_TASKPROCESS_CANCEL => Sdk.Resources.StringLoader.LoadString("IDS_TASKPROCESS_CANCEL");

		/// <summary>
		/// Some files cannot be copied.
		/// </summary>
		public static string IDS_TASKPROCESS_FILE_CANNOT_COPY => Sdk.Resources.StringLoader.LoadString("IDS_TASKPROCESS_FILE_CANNOT_COPY");

		/// <summary>
		/// Skip
		/// </summary>
		public static string IDS_TASKPROCESS_SKIP => Sdk.Resources.StringLoader.LoadString("IDS_TASKPROCESS_SKIP");

		/// <summary>
		/// Skip the remaining files
		/// </summary>
		public static string IDS_TASKPROCESS_SKIP_ALL_FILE => Sdk.Resources.StringLoader.LoadString("IDS_TASKPROCESS_SKIP_ALL_FILE");

		/// <summary>
		/// Copying Media to {0}
		/// </summary>
		public static string IDS_TASKPROCESS_COPY_MEDIA => Sdk.Resources.StringLoader.LoadString("IDS_TASKPROCESS_COPY_MEDIA");

		/// <summary>
		/// Deleting Media from {0}
		/// </summary>
		public static string IDS_TASKPROCESS_DELETE_MEDIA => Sdk.Resources.StringLoader.LoadString("IDS_TASKPROCESS_DELETE_MEDIA");

		public static string IDS_MEDIADELETE_TASK_UNFINISHED => Sdk.Resources.StringLoader.LoadString("IDS_MEDIADELETE_TASK_UNFINISHED");

		public static string IDS_KEYSHORTCUT_F1 => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_F1");

		public static string IDS_KEYSHORTCUT_F3 => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_F3");

		public static string IDS_KEYSHORTCUT_F5 => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_F5");

		public static string IDS_KEYSHORTCUT_F6 => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_F6");

		public static string IDS_KEYSHORTCUT_ShiftF10 => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_ShiftF10");

		public static string IDS_KEYSHORTCUT_F11 => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_F11");

		public static string IDS_KEYSHORTCUT_CtrlA => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlA");

		public static string IDS_KEYSHORTCUT_CtrlShiftA => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlShiftA");

		public static string IDS_KEYSHORTCUT_CtrlB => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlB");

		public static string IDS_KEYSHORTCUT_CtrlShiftB => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlShiftB");

		public static string IDS_KEYSHORTCUT_CtrlShiftC => Sdk.Resources.StringLoader.LoadString("IDS_KEYSHORTCUT_CtrlShiftC");
	}
}
