namespace Elnolin.Resources {
    
    
    internal static partial class Strings {
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC_STANDARD_QUALITY_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC_STANDARD_QUALITY_DESCRIPTION");
            }
        }
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC_HIGH_QUALITY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC_HIGH_QUALITY");
            }
        }
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC_HIGH_QUALITY_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_MUSIC_HIGH_QUALITY_DESCRIPTION");
            }
        }
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_STANDARD_RESOLUTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_STANDARD_RESOLUTION");
            }
        }
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_RESOLUTION_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_RESOLUTION_DESCRIPTION");
            }
        }
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_RESOLUTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_RESOLUTION");
            }
        }
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_QUALITY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_QUALITY");
            }
        }
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_QUALITY_INSTRUCTION1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_QUALITY_INSTRUCTION1");
            }
        }
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_QUALITY_INSTRUCTION11 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_QUALITY_INSTRUCTION11");
            }
        }
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_QUALITY_INSTRUCTION2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_HIGH_QUALITY_INSTRUCTION2");
            }
        }
        
        public static string IDS_DEVICE_SETTINGS_TRANSCODING_COPY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_COPY");
            }
        }
        
        public static string IDS_NEW_FILES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NEW_FILES");
            }
        }
        
        public static string IDS_ALL_FILES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALL_FILES");
            }
        }
        
        public static string IDS_SELECT_ALL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SELECT_ALL");
            }
        }
        
        public static string IDS_DESELECT_ALL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DESELECT_ALL");
            }
        }
        
        public static string IDS_NO_NEW_FILES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NO_NEW_FILES");
            }
        }
        
        public static string IDS_DISABLE_AUTO_IMPORT_DESCRIPTION_PART1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DISABLE_AUTO_IMPORT_DESCRIPTION_PART1");
            }
        }
        
        public static string IDS_DEVICE_TYPE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_TYPE");
            }
        }
        
        public static string IDS_USE_ANDROID_DEVICE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_USE_ANDROID_DEVICE");
            }
        }
        
        public static string IDS_USE_ANDROID_DEVICE_NONE_KWIK_INFO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_USE_ANDROID_DEVICE_NONE_KWIK_INFO");
            }
        }
        
        public static string IDS_USE_ANDROID_DEVICE_KWIK_INFO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_USE_ANDROID_DEVICE_KWIK_INFO");
            }
        }
        
        public static string IDS_USE_USB_DEVICE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_USE_USB_DEVICE");
            }
        }
        
        public static string IDS_USE_USB_DEVICE_INFO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_USE_USB_DEVICE_INFO");
            }
        }
        
        public static string IDS_USE_USB_DEVICE_ADD_TO_LIBRARY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_USE_USB_DEVICE_ADD_TO_LIBRARY");
            }
        }
        
        public static string IDS_USE_USB_DEVICE_ADD_TO_LIBRARY_DIALOG {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_USE_USB_DEVICE_ADD_TO_LIBRARY_DIALOG");
            }
        }
        
        public static string IDS_PORTABLEDEVICE_INFOAREA_TEXT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PORTABLEDEVICE_INFOAREA_TEXT");
            }
        }
        
        public static string IDS_WPDDEVICE_INFOAREA_TEXT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_WPDDEVICE_INFOAREA_TEXT");
            }
        }
        
        public static string IDS_INDEX_FOLDER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_INDEX_FOLDER");
            }
        }
        
        public static string IDS_ADD_INDEX_FOLDER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADD_INDEX_FOLDER");
            }
        }
        
        public static string BD_PLAYER_MISSING_MESSAGE1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("BD_PLAYER_MISSING_MESSAGE1");
            }
        }
        
        public static string BD_PLAYER_MISSING_MESSAGE2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("BD_PLAYER_MISSING_MESSAGE2");
            }
        }
        
        public static string BD_PLAYER_NAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("BD_PLAYER_NAME");
            }
        }
        
        public static string IDS_LANTERN_OFFLINE_FILE_TOOLTIP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LANTERN_OFFLINE_FILE_TOOLTIP");
            }
        }
        
        public static string IDS_IMAGEEDIT_ROTATINGTASKNAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMAGEEDIT_ROTATINGTASKNAME");
            }
        }
        
        public static string IDS_ROTATING_TASK_UNFINISHED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ROTATING_TASK_UNFINISHED");
            }
        }
        
        public static string IDS_DEVICE_ROOT_FOLDER_NAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_ROOT_FOLDER_NAME");
            }
        }
        
        public static string IDS_TRANSCODING_SETTINGS_CONVERT_WITH_ORIGINAL_RESOLUTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TRANSCODING_SETTINGS_CONVERT_WITH_ORIGINAL_RESOLUTION");
            }
        }
        
        public static string IDS_TRANSCODING_SETTINGS_COPY_ORIGINAL_FILE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TRANSCODING_SETTINGS_COPY_ORIGINAL_FILE");
            }
        }
        
        public static string IDS_TRANSCODING_SETTINGS_COPY_ORIGINAL_FILE_NOTE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TRANSCODING_SETTINGS_COPY_ORIGINAL_FILE_NOTE");
            }
        }
        
        public static string IDS_TRANSCODING_SETTINGS_COPY_WITH_ORIGINAL_RESOLUTION_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TRANSCODING_SETTINGS_COPY_WITH_ORIGINAL_RESOLUTION_DESCRIPTION");
            }
        }
        
        public static string IDS_TRANSCODING_SETTINGS_COPY_WITH_STANDARD_RESOLUTION_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TRANSCODING_SETTINGS_COPY_WITH_STANDARD_RESOLUTION_DESCRIPTION");
            }
        }
        
        public static string IDS_TRANSCODING_SETTINGS_COPY_WITH_HIGH_RESOLUTION_DESCRIPTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TRANSCODING_SETTINGS_COPY_WITH_HIGH_RESOLUTION_DESCRIPTION");
            }
        }
        
        public static string IDS_TRANSCODING_SETTINGS_GET_ITUNES_INFORMATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TRANSCODING_SETTINGS_GET_ITUNES_INFORMATION");
            }
        }
        
        public static string IDS_ACCEPT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCEPT");
            }
        }
        
        public static string IDS_MATCH {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MATCH");
            }
        }
        
        public static string IDS_GETMETADATA_MATCH {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GETMETADATA_MATCH");
            }
        }
        
        public static string IDS_GETMETADATA_BEST_MATCH {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GETMETADATA_BEST_MATCH");
            }
        }
        
        public static string IDS_GETMETADATA_ORIGINAL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GETMETADATA_ORIGINAL");
            }
        }
        
        public static string IDS_GETMETADATA_CUSTOM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GETMETADATA_CUSTOM");
            }
        }
        
        public static string IDS_GETMETADATA_INPROGRESS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GETMETADATA_INPROGRESS");
            }
        }
        
        public static string IDS_MULTIMATCH_MESSAGE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MULTIMATCH_MESSAGE");
            }
        }
        
        public static string IDS_MULTIMATCH_CUSTOMENTRY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MULTIMATCH_CUSTOMENTRY");
            }
        }
        
        public static string IDS_ADVANCEDINFO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADVANCEDINFO");
            }
        }
        
        public static string IDS_EDITMETADATA_SUBMITTOGRACENOTE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EDITMETADATA_SUBMITTOGRACENOTE");
            }
        }
        
        public static string IDS_NOMATCH_MESSAGE1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NOMATCH_MESSAGE1");
            }
        }
        
        public static string IDS_NOMATCH_MESSAGE2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NOMATCH_MESSAGE2");
            }
        }
        
        public static string IDS_ALBUM_COLUMN {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_COLUMN");
            }
        }
        
        public static string IDS_ALBUM_ARTIST_COLUMN {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_ARTIST_COLUMN");
            }
        }
        
        public static string IDS_GENRE_COLUMN {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GENRE_COLUMN");
            }
        }
        
        public static string IDS_YEAR_COLUMN {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_YEAR_COLUMN");
            }
        }
        
        public static string IDS_TRACK_NO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TRACK_NO");
            }
        }
        
        public static string IDS_CONTRIBUTING_ARTIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CONTRIBUTING_ARTIST");
            }
        }
        
        public static string IDS_GETTING_SONG_INFORMATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GETTING_SONG_INFORMATION");
            }
        }
        
        public static string IDS_UPDATING_SONG_INFORMATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATING_SONG_INFORMATION");
            }
        }
        
        public static string IDS_UPDATING_MOVIE_INFORMATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATING_MOVIE_INFORMATION");
            }
        }
        
        public static string IDS_UPDATING_TVSHOW_INFORMATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATING_TVSHOW_INFORMATION");
            }
        }
        
        public static string IDS_EDITMETADATA_COMPLIATIONALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EDITMETADATA_COMPLIATIONALBUM");
            }
        }
        
        public static string IDS_GETTING_SONG_INFORMATION_UNFINISHED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GETTING_SONG_INFORMATION_UNFINISHED");
            }
        }
        
        public static string IDS_EDITMETADATA_TOOLTIP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EDITMETADATA_TOOLTIP");
            }
        }
        
        public static string IDS_ALBUM_COVDER_CORRUPT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_COVDER_CORRUPT");
            }
        }
        
        public static string IDS_MUSICBURN_ADDLIBRARY_MESSAGE_DIALOGTITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MUSICBURN_ADDLIBRARY_MESSAGE_DIALOGTITLE");
            }
        }
        
        public static string IDS_MUSICBURN_ADDLIBRARY_MESSAGE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MUSICBURN_ADDLIBRARY_MESSAGE");
            }
        }
        
        public static string IDS_PHOTOBOOKPROCESSOR_MESSAGE_TEXT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PHOTOBOOKPROCESSOR_MESSAGE_TEXT");
            }
        }
        
        public static string IDS_MARKET {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MARKET");
            }
        }
        
        public static string IDS_MEDIA_INFO_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MEDIA_INFO_ALBUM");
            }
        }
        
        public static string IDS_MEDIA_INFO_SONG {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MEDIA_INFO_SONG");
            }
        }
        
        public static string IDS_MEDIA_INFO_SONGS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MEDIA_INFO_SONGS");
            }
        }
        
        public static string IDS_MEDIA_INFO_SELECTED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MEDIA_INFO_SELECTED");
            }
        }
        
        public static string IDS_UNASSIGNED_PLACES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UNASSIGNED_PLACES");
            }
        }
        
        public static string IDS_PLACES_ANALYZING {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_ANALYZING");
            }
        }
        
        public static string IDS_NOT_FOUND_PLACE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NOT_FOUND_PLACE");
            }
        }
        
        public static string IDS_REMOVE_FROM_PLACE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_REMOVE_FROM_PLACE");
            }
        }
        
        public static string IDS_PASSWORD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PASSWORD");
            }
        }
        
        public static string IDS_EMAIL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EMAIL");
            }
        }
        
        public static string IDS_BIT_REGISTER_LINK {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_REGISTER_LINK");
            }
        }
        
        public static string IDS_BIT_LOGON_HINTS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_LOGON_HINTS");
            }
        }
        
        public static string IDS_BIT_LOG_ONLINE_STORAGE1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_LOG_ONLINE_STORAGE1");
            }
        }
        
        public static string IDS_BIT_LOG_ONLINE_STORAGE2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_LOG_ONLINE_STORAGE2");
            }
        }
        
        public static string IDS_BIU_USED_PERCENTAGE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIU_USED_PERCENTAGE");
            }
        }
        
        public static string IDS_BIU_USED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIU_USED");
            }
        }
        
        public static string IDS_BIU_ROOT_DIRECTORY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIU_ROOT_DIRECTORY");
            }
        }
        
        public static string IDS_BIU_REFRESH {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIU_REFRESH");
            }
        }
        
        public static string IDS_REMEMBER_ACCOUNT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_REMEMBER_ACCOUNT");
            }
        }
        
        public static string IDS_DOWNLOAD_MUSIC_TO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DOWNLOAD_MUSIC_TO");
            }
        }
        
        public static string IDS_DOWNLOAD_PHOTOS_TO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DOWNLOAD_PHOTOS_TO");
            }
        }
        
        public static string IDS_DOWNLOAD_VIDEOS_TO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DOWNLOAD_VIDEOS_TO");
            }
        }
        
        public static string IDS_DOWNLOAD_TEMPORARY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DOWNLOAD_TEMPORARY");
            }
        }
        
        public static string IDS_BIT_DOWNLOAD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_DOWNLOAD");
            }
        }
        
        public static string IDS_BIT_UPLOAD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_UPLOAD");
            }
        }
        
        public static string IDS_BIT_DOWNLOAD_FORMAT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_DOWNLOAD_FORMAT");
            }
        }
        
        public static string IDS_BIT_UPLOAD_FORMAT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_UPLOAD_FORMAT");
            }
        }
        
        public static string IDS_BIT_DOWNLOAD_TOOLTIP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_DOWNLOAD_TOOLTIP");
            }
        }
        
        public static string IDS_BIT_DOWNLOAD_CANCEL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_DOWNLOAD_CANCEL");
            }
        }
        
        public static string IDS_BIT_DOWNLOAD_IGNORE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_DOWNLOAD_IGNORE");
            }
        }
        
        public static string IDS_BIT_NOT_ENOUGH_SPACE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_NOT_ENOUGH_SPACE");
            }
        }
        
        public static string IDS_BIT_DOWNLOAD_DIRECTORY_CHANGED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_DOWNLOAD_DIRECTORY_CHANGED");
            }
        }
        
        public static string IDS_BIT_CREATE_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_CREATE_ALBUM");
            }
        }
        
        public static string IDS_BIT_ALBUM_NAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_ALBUM_NAME");
            }
        }
        
        public static string IDS_BIT_PLAYLIST_NAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIT_PLAYLIST_NAME");
            }
        }
        
        public static string IDS_ONLINE_STORAGE_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONLINE_STORAGE_TITLE");
            }
        }
        
        public static string IDS_DOWNLOAD_FAILURE_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DOWNLOAD_FAILURE_TITLE");
            }
        }
        
        public static string IDS_DOWNLOAD_FAILURE_REPORT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DOWNLOAD_FAILURE_REPORT");
            }
        }
        
        public static string IDS_DOWNLOAD_HAS_MORE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DOWNLOAD_HAS_MORE");
            }
        }
        
        public static string IDS_ONE_DRIVE_DOWNLOAD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONE_DRIVE_DOWNLOAD");
            }
        }
        
        public static string IDS_ONE_DRIVE_DOWNLOAD_FORMAT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONE_DRIVE_DOWNLOAD_FORMAT");
            }
        }
        
        public static string IDS_ONE_DRIVE_DOWNLOAD_CANCEL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONE_DRIVE_DOWNLOAD_CANCEL");
            }
        }
        
        public static string IDS_CAN_NOT_AUTORUN_AFTER_WINDOW_STARTUP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CAN_NOT_AUTORUN_AFTER_WINDOW_STARTUP");
            }
        }
        
        public static string IDS_BIU_DESCRIPTION1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIU_DESCRIPTION1");
            }
        }
        
        public static string IDS_BIU_LEARN_MORE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BIU_LEARN_MORE");
            }
        }
        
        public static string IDS_SLIDESHOW_PLAYBACK_WARNING {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_PLAYBACK_WARNING");
            }
        }
        
        public static string IDS_RESEND {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESEND");
            }
        }
        
        public static string IDS_EMPTYSENTVIEW_MESSAGE1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EMPTYSENTVIEW_MESSAGE1");
            }
        }
        
        public static string IDS_EMPTYSENTVIEW_MESSAGE2_NORMAL_PART1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EMPTYSENTVIEW_MESSAGE2_NORMAL_PART1");
            }
        }
        
        public static string IDS_EMPTYSENTVIEW_MESSAGE21 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EMPTYSENTVIEW_MESSAGE21");
            }
        }
        
        public static string IDS_EMPTYSENTVIEW_MESSAGE3 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EMPTYSENTVIEW_MESSAGE3");
            }
        }
        
        public static string IDS_TRANSCODING_BUSY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TRANSCODING_BUSY");
            }
        }
        
        public static string IDS_OPEN_BACKITUP_ONLINE_LOCATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPEN_BACKITUP_ONLINE_LOCATION");
            }
        }
        
        public static string IDS_DEVICE_SCANNING {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SCANNING");
            }
        }
        
        public static string IDS_UPLOAD_FAILURE_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPLOAD_FAILURE_TITLE");
            }
        }
        
        public static string IDS_UPLOAD_FAILURE_REPORT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPLOAD_FAILURE_REPORT");
            }
        }
        
        public static string IDS_ADVERTISEMENT_ULTRAHD_INFO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADVERTISEMENT_ULTRAHD_INFO");
            }
        }
        
        public static string IDS_ADVERTISEMENT_ULTRAHD_INFO1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADVERTISEMENT_ULTRAHD_INFO1");
            }
        }
        
        public static string IDS_ADVERTISEMENT_ULTRAHD_INFO2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADVERTISEMENT_ULTRAHD_INFO2");
            }
        }
        
        public static string IDS_STREAMING_PLAYER_INFO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_STREAMING_PLAYER_INFO");
            }
        }
        
        public static string IDS_IMPORT_STATISTICS_MUSIC {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_STATISTICS_MUSIC");
            }
        }
        
        public static string IDS_IMPORT_STATISTICS_PHOTOS_AND_VIDEOS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_STATISTICS_PHOTOS_AND_VIDEOS");
            }
        }
        
        public static string IDS_IMPORT_STATISTICS_PHOTOS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_STATISTICS_PHOTOS");
            }
        }
        
        public static string IDS_IMPORT_STATISTICS_VIDEOS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_STATISTICS_VIDEOS");
            }
        }
        
        public static string IDS_IMPORT_STATISTICS_VIDEOSINDEXCHANGE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_STATISTICS_VIDEOSINDEXCHANGE");
            }
        }
        
        public static string IDS_DELETE_EMPTY_PLAYLIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE_EMPTY_PLAYLIST");
            }
        }
        
        public static string IDS_DELETE_EMPTY_PLAYLIST_ALBUMS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE_EMPTY_PLAYLIST_ALBUMS");
            }
        }
        
        public static string IDS_DELETE_EMPTY_PLAYLIST_PLAYLIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE_EMPTY_PLAYLIST_PLAYLIST");
            }
        }
        
        public static string IDS_DELETE_EMPTY_PLAYLIST_SLIDESHOW {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE_EMPTY_PLAYLIST_SLIDESHOW");
            }
        }
    }
}
