namespace Elnolin.Resources {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal static partial class Strings {
        
        public static string IDS_DATE_TIME_CHANGE_OFFLINE_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_OFFLINE_DESCRIPTION");
            }
        }
        public static string IDS_SHOW_VIDEOS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SHOW_VIDEOS");
            }
        }
        public static string IDS_IMAGEEDIT_AUTOSAVE_HINT_1_PRE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMAGEEDIT_AUTOSAVE_HINT_1_PRE");
            }
        }
        public static string IDS_IMAGEEDIT_AUTOSAVE_HINT_1_POST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMAGEEDIT_AUTOSAVE_HINT_1_POST");
            }
        }
        public static string IDS_IMAGEEDIT_AUTOSAVE_HINT_2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMAGEEDIT_AUTOSAVE_HINT_2");
            }
        }
        public static string IDS_IMAGEEDIT_FULL_SCREEN {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMAGEEDIT_FULL_SCREEN");
            }
        }
        public static string IDS_PLAYLISTS_ALBUMS_SMART_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLAYLISTS_ALBUMS_SMART_ALBUM");
            }
        }
        public static string IDS_PLAYLISTS_ALBUMS_RESTORE_DEFAULT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLAYLISTS_ALBUMS_RESTORE_DEFAULT");
            }
        }
        public static string IDS_SMART_ALBUM_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SMART_ALBUM_TITLE");
            }
        }
        public static string IDS_NEW_SMART_ALBUM_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NEW_SMART_ALBUM_TITLE");
            }
        }
        public static string IDS_SMART_ALBUM_CREATE_NEW_WITH_ONE_TAG_SUBTITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SMART_ALBUM_CREATE_NEW_WITH_ONE_TAG_SUBTITLE");
            }
        }
        public static string IDS_SMART_ALBUM_CREATE_NEW_WITH_MORE_TAG_SUBTITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SMART_ALBUM_CREATE_NEW_WITH_MORE_TAG_SUBTITLE");
            }
        }
        public static string IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SMART_ALBUM_RECENTLY_ADDED_TITLE");
            }
        }
        public static string IDS_SMART_ALBUM_RECENTLY_MODIFIED_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SMART_ALBUM_RECENTLY_MODIFIED_TITLE");
            }
        }
        public static string IDS_SMART_ALBUM_RATED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SMART_ALBUM_RATED");
            }
        }
        public static string IDS_SMART_ALBUM_RECENTLY_PLAYED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SMART_ALBUM_RECENTLY_PLAYED");
            }
        }
        public static string IDS_SMART_ALBUM_RECENTLY_WATCHED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SMART_ALBUM_RECENTLY_WATCHED");
            }
        }
        public static string IDS_SMART_ALBUM_LAST_RELEASED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SMART_ALBUM_LAST_RELEASED");
            }
        }
        public static string IDS_TAG_ADD_TAG {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAG_ADD_TAG");
            }
        }
        public static string IDS_FACE_NAME_PERSON {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_FACE_NAME_PERSON");
            }
        }
        public static string IDS_LAST_FOUR_WEEKS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LAST_FOUR_WEEKS");
            }
        }
        public static string IDS_LAST_TWO_WEEKS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LAST_TWO_WEEKS");
            }
        }
        public static string IDS_LAST_WEEK {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LAST_WEEK");
            }
        }
        public static string IDS_YESTERDAY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_YESTERDAY");
            }
        }
        public static string IDS_TODAY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TODAY");
            }
        }
        public static string IDS_LAST_TWO_YEARS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LAST_TWO_YEARS");
            }
        }
        public static string IDS_LAST_YEAR {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LAST_YEAR");
            }
        }
        public static string IDS_LAST_SIX_MONTHS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LAST_SIX_MONTHS");
            }
        }
        public static string IDS_LAST_TWO_MONTHS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LAST_TWO_MONTHS");
            }
        }
        public static string IDS_LAST_MONTH {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LAST_MONTH");
            }
        }
        public static string IDS_DELETE_SMART_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE_SMART_ALBUM");
            }
        }
        public static string IDS_RENAME_SMART_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RENAME_SMART_ALBUM");
            }
        }
        public static string IDS_SMART_ALBUM_ENTER_NAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SMART_ALBUM_ENTER_NAME");
            }
        }
        public static string IDS_REMOVE_TAG_FROM_SMART_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_REMOVE_TAG_FROM_SMART_ALBUM");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_ALBUM_MANAGER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_ALBUM_MANAGER");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_IMAGE_VIDEO_MARKED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_IMAGE_VIDEO_MARKED");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_IMAGE_VIDEO_TAGS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_IMAGE_VIDEO_TAGS");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_MUSIC_MARKED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_MUSIC_MARKED");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_PLAYLIST_EDIT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_PLAYLIST_EDIT");
            }
        }
        public static string IDS_ELEMENTS_FORMAT_STRING {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ELEMENTS_FORMAT_STRING");
            }
        }
        public static string IDS_ONE_ELEMENT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONE_ELEMENT");
            }
        }
        public static string IDS_QUICK_TAGS_ {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_QUICK_TAGS_");
            }
        }
        public static string IDS_PLAYLIST_EMPTY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLAYLIST_EMPTY");
            }
        }
        public static string IDS_PLAYLIST_EMPTY_PROMPT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLAYLIST_EMPTY_PROMPT");
            }
        }
        public static string IDS_PROJECT_EMPTY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PROJECT_EMPTY");
            }
        }
        public static string IDS_PROJECT_EMPTY_PROMPT1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PROJECT_EMPTY_PROMPT1");
            }
        }
        public static string IDS_PROJECT_EMPTY_PROMPT2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PROJECT_EMPTY_PROMPT2");
            }
        }
        public static string IDS_ADD_SKIP_INTRO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADD_SKIP_INTRO");
            }
        }
        public static string IDS_ADD_SKIP_OUTRO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADD_SKIP_OUTRO");
            }
        }
        public static string IDS_OPTIONDLG_SELECT_TIMELINE_SORTING {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_SELECT_TIMELINE_SORTING");
            }
        }
        public static string IDS_OPTIONDLG_IMAGE_NEWEST_ON_TOP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_IMAGE_NEWEST_ON_TOP");
            }
        }
        public static string IDS_OPTIONDLG_IMAGE_OLDEST_ON_TOP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_IMAGE_OLDEST_ON_TOP");
            }
        }
        public static string IDS_MORE_THAN_FILES_FOUND {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MORE_THAN_FILES_FOUND");
            }
        }
        public static string IDS_VIEW_ALL_FILES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_VIEW_ALL_FILES");
            }
        }
        public static string IDS_NO_ITEMS_DISPLAY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NO_ITEMS_DISPLAY");
            }
        }
        public static string IDS_OPTIONDLG_GENERAL_TAB_HEADER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_GENERAL_TAB_HEADER");
            }
        }
        public static string IDS_OPTIONDLG_GENERAL_GENERAL_HEADER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_GENERAL_GENERAL_HEADER");
            }
        }
        public static string IDS_OPTIONDLG_GENERAL_UPDATE_HEADER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_GENERAL_UPDATE_HEADER");
            }
        }
        public static string IDS_OPTIONDLG_GENERAL_UPDATE_MEDIAHOME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_GENERAL_UPDATE_MEDIAHOME");
            }
        }
        public static string IDS_OPTIONDLG_GENERAL_UPDATE_OPTION_AUTOMATIC {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_GENERAL_UPDATE_OPTION_AUTOMATIC");
            }
        }
        public static string IDS_OPTIONDLG_GENERAL_UPDATE_OPTION_MANUAL_INSTALL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_GENERAL_UPDATE_OPTION_MANUAL_INSTALL");
            }
        }
        public static string IDS_OPTIONDLG_GENERAL_UPDATE_OPTION_MANUAL_DOWNLOAD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_GENERAL_UPDATE_OPTION_MANUAL_DOWNLOAD");
            }
        }
        public static string IDS_OPTIONDLG_GENERAL_UPDATE_OPTION_DISABLED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_GENERAL_UPDATE_OPTION_DISABLED");
            }
        }
        public static string IDS_UPDATEDLG_CAPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_CAPTION");
            }
        }
        public static string IDS_UPDATEDLG_INSTALL_TEXT_NEW_APP_UPDATE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_INSTALL_TEXT_NEW_APP_UPDATE");
            }
        }
        public static string IDS_UPDATEDLG_INSTALL_TEXT_NEW_UPDATE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_INSTALL_TEXT_NEW_UPDATE");
            }
        }
        public static string IDS_UPDATEDLG_INSTALL_TEXT_NOTE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_INSTALL_TEXT_NOTE");
            }
        }
        public static string IDS_UPDATEDLG_INSTALL_TEXT_NOTETEXT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_INSTALL_TEXT_NOTETEXT");
            }
        }
        public static string IDS_UPDATEDLG_INSTALL_BUTTON_INSTALLNOW {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_INSTALL_BUTTON_INSTALLNOW");
            }
        }
        public static string IDS_UPDATEDLG_INSTALL_BUTTON_INSTALLLATER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_INSTALL_BUTTON_INSTALLLATER");
            }
        }
        public static string IDS_UPDATEDLG_INSTALL_BUTTON_CANCEL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_INSTALL_BUTTON_CANCEL");
            }
        }
        public static string IDS_UPDATEDLG_INSTALL_CHECKBOX_AUTOUPDATE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_INSTALL_CHECKBOX_AUTOUPDATE");
            }
        }
        public static string IDS_UPDATEDLG_DOWNLOAD_TEXT_NEW_APP_UPDATE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_DOWNLOAD_TEXT_NEW_APP_UPDATE");
            }
        }
        public static string IDS_UPDATEDLG_DOWNLOAD_TEXT_NEW_UPDATE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_DOWNLOAD_TEXT_NEW_UPDATE");
            }
        }
        public static string IDS_UPDATEDLG_DOWNLOAD_TEXT_NOTE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_DOWNLOAD_TEXT_NOTE");
            }
        }
        public static string IDS_UPDATEDLG_DOWNLOAD_TEXT_NOTETEXT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_DOWNLOAD_TEXT_NOTETEXT");
            }
        }
        public static string IDS_UPDATEDLG_DOWNLOAD_BUTTON_DOWNLOADNOW {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_DOWNLOAD_BUTTON_DOWNLOADNOW");
            }
        }
        public static string IDS_UPDATEDLG_DOWNLOAD_BUTTON_REMINDMELATER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_DOWNLOAD_BUTTON_REMINDMELATER");
            }
        }
        public static string IDS_UPDATEDLG_DOWNLOAD_BUTTON_SKIPVERSION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_DOWNLOAD_BUTTON_SKIPVERSION");
            }
        }
        public static string IDS_UPDATEDLG_DOWNLOAD_CHECKBOX_AUTOUPDATE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_DOWNLOAD_CHECKBOX_AUTOUPDATE");
            }
        }
        public static string IDS_UPDATEDLG_NOUPDATE_TEXT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_NOUPDATE_TEXT");
            }
        }
        public static string IDS_UPDATEDLG_NOUPDATE_BUTTON_OK {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_NOUPDATE_BUTTON_OK");
            }
        }
        public static string IDS_UPDATEDLG_NOUPDATE_CHECKBOX_AUTOUPDATE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATEDLG_NOUPDATE_CHECKBOX_AUTOUPDATE");
            }
        }
        public static string IDS_BALLOONTIP_UPDATE_DOWNLOADING {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BALLOONTIP_UPDATE_DOWNLOADING");
            }
        }
        public static string IDS_BALLOONTIP_UPDATE_INSTALLING {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BALLOONTIP_UPDATE_INSTALLING");
            }
        }
        public static string IDS_BALLOONTIP_UPDATE_START_INSTALLATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BALLOONTIP_UPDATE_START_INSTALLATION");
            }
        }
        public static string IDS_BALLOONTIP_UPDATE_NEW_VERSION_AVAILABLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BALLOONTIP_UPDATE_NEW_VERSION_AVAILABLE");
            }
        }
        public static string IDS_HELPMENU_UPDATE_NOW {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_HELPMENU_UPDATE_NOW");
            }
        }
        public static string IDS_CONTEXTMENU_UPDATE_NOW {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CONTEXTMENU_UPDATE_NOW");
            }
        }
        public static string IDS_SHOW_ALL_FILES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SHOW_ALL_FILES");
            }
        }
        public static string IDS_CREATE_OVERLAY_TEXT_STEP1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CREATE_OVERLAY_TEXT_STEP1");
            }
        }
        public static string IDS_CREATE_OVERLAY_TEXT_STEP2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CREATE_OVERLAY_TEXT_STEP2");
            }
        }
        public static string IDS_CREATE_OVERLAY_TEXT_STEP3 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CREATE_OVERLAY_TEXT_STEP3");
            }
        }
        public static string IDS_CREATE_OVERLAY_BUTTON {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CREATE_OVERLAY_BUTTON");
            }
        }
        public static string IDS_BURN_TASK_DIALOG_CAPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_TASK_DIALOG_CAPTION");
            }
        }
        public static string IDS_BURN_DVD_VIDEO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_DVD_VIDEO");
            }
        }
        public static string IDS_BURN_DVD_VIDEO_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_DVD_VIDEO_DESCRIPTION");
            }
        }
        public static string IDS_BURN_AVCHD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_AVCHD");
            }
        }
        public static string IDS_BURN_AVCHD_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_AVCHD_DESCRIPTION");
            }
        }
        public static string IDS_BURN_BD_VIDEO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_BD_VIDEO");
            }
        }
        public static string IDS_BURN_BD_VIDEO_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_BD_VIDEO_DESCRIPTION");
            }
        }
        public static string IDS_BURN_AUDIO_CD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_AUDIO_CD");
            }
        }
        public static string IDS_BURN_AUDIO_CD_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_AUDIO_CD_DESCRIPTION");
            }
        }
        public static string IDS_BURN_MP3_DISC {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_MP3_DISC");
            }
        }
        public static string IDS_BURN_MP3_DISC_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_MP3_DISC_DESCRIPTION");
            }
        }
        public static string IDS_BURN_DATA_DISC {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_DATA_DISC");
            }
        }
        public static string IDS_BURN_DATA_DISC_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_DATA_DISC_DESCRIPTION");
            }
        }
        public static string IDS_BURN_COPY_DISC {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_COPY_DISC");
            }
        }
        public static string IDS_BURN_COPY_DISC_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_COPY_DISC_DESCRIPTION");
            }
        }
        public static string IDS_BURN_USER_ABORT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BURN_USER_ABORT");
            }
        }
        public static string IDS_ANDROID_CONNECTED_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ANDROID_CONNECTED_TITLE");
            }
        }
        public static string IDS_ANDROID_CONNECTED_MASS_STORAGE_MODE_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ANDROID_CONNECTED_MASS_STORAGE_MODE_TITLE");
            }
        }
        public static string IDS_ANDROID_CONNECTED_INSTRUCTION_FIRST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ANDROID_CONNECTED_INSTRUCTION_FIRST");
            }
        }
        public static string IDS_ANDROID_CONNECTED_INSTRUCTION_RETRY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ANDROID_CONNECTED_INSTRUCTION_RETRY");
            }
        }
        public static string IDS_ANDROID_CONNECTED_ENABLE_MASS_STORAGE_MODE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ANDROID_CONNECTED_ENABLE_MASS_STORAGE_MODE");
            }
        }
        public static string IDS_IMPORT_SETTINGS_PLAYLIST_CHECK_BOX {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_PLAYLIST_CHECK_BOX");
            }
        }
        public static string IDS_IMPORT_SETTINGS_ALBUM_CHECK_BOX {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_ALBUM_CHECK_BOX");
            }
        }
        public static string IDS_IMPORT_SETTINGS_WATCHLIST_CHECK_BOX {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_WATCHLIST_CHECK_BOX");
            }
        }
        public static string IDS_IMPORT_SETTINGS_MEDIATYPE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_MEDIATYPE");
            }
        }
        public static string IDS_IMPORT_SETTINGS_MEDIATYPE_2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_MEDIATYPE_2");
            }
        }
        public static string IDS_IMPORT_SETTINGS_DESTINATION_FOLDER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_DESTINATION_FOLDER");
            }
        }
        public static string IDS_IMPORT_SETTINGS_APPLY_TO_ALL_CHECK_BOX {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_APPLY_TO_ALL_CHECK_BOX");
            }
        }
        public static string IDS_IMPORT_SETTINGS_FEWER_OPTIONS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_FEWER_OPTIONS");
            }
        }
        public static string IDS_IMPORT_SETTINGS_MORE_OPTIONS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_MORE_OPTIONS");
            }
        }
        public static string IDS_IMPORT_SETTINGS_MEDIATYPE_TVSHOWS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_MEDIATYPE_TVSHOWS");
            }
        }
        public static string IDS_IMPORT_SETTINGS_MEDIATYPE_MOVIES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_SETTINGS_MEDIATYPE_MOVIES");
            }
        }
        public static string IDS_ALREADY_IMPORTED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALREADY_IMPORTED");
            }
        }
        public static string IDS_DEVICE_SETTINGS_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TITLE");
            }
        }
        public static string IDS_DEVICE_SETTINGS_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_DESCRIPTION");
            }
        }
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC");
            }
        }
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_NOT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_NOT");
            }
        }
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_PHOTO_JPG {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_PHOTO_JPG");
            }
        }
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_PHOTO_JPG_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_PHOTO_JPG_DESCRIPTION");
            }
        }
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_PHOTO_PNG {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_PHOTO_PNG");
            }
        }
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_PHOTO_PNG_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_PHOTO_PNG_DESCRIPTION");
            }
        }
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC_STANDARD_QUALITY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC_STANDARD_QUALITY");
            }
        }
    }
}
