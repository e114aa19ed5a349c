namespace Elnolin.Sdk.Resources
{
    /// <summary>
    /// Loads strings from resources
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Gets string out of resource IDS_ACCOUNT_ERROR_EMAIL_EMPTY
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_EMAIL_EMPTY => StringLoader.LoadString(@"IDS_ACCOUNT_ERROR_EMAIL_EMPTY");

        /// <summary>
        /// Gets string out of resource IDS_ACCOUNT_ERROR_EMAIL_EMPTY_BIU
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_EMAIL_EMPTY_BIU => StringLoader.LoadString(@"IDS_ACCOUNT_ERROR_EMAIL_EMPTY_BIU");

        /// <summary>
        /// Gets string out of resource IDS_ACCOUNT_ERROR_EMAIL_NOT_MATCH_PASSWORD_BIU
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_EMAIL_NOT_MATCH_PASSWORD_BIU => StringLoader.LoadString(@"IDS_ACCOUNT_ERROR_EMAIL_NOT_MATCH_PASSWORD_BIU");

        /// <summary>
        /// Gets string out of resource IDS_ACCOUNT_ERROR_EMAIL_WORNG_FORMAT
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_EMAIL_WORNG_FORMAT => StringLoader.LoadString(@"IDS_ACCOUNT_ERROR_EMAIL_WORNG_FORMAT");

        /// <summary>
        /// Gets string out of resource IDS_ACCOUNT_ERROR_INVALID_CONNECTION
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_INVALID_CONNECTION => StringLoader.LoadString(@"IDS_ACCOUNT_ERROR_INVALID_CONNECTION");

        /// <summary>
        /// Gets string out of resource IDS_ACCOUNT_ERROR_PASSWORD_EMPTY_BIU
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_PASSWORD_EMPTY_BIU => StringLoader.LoadString(@"IDS_ACCOUNT_ERROR_PASSWORD_EMPTY_BIU");

        /// <summary>
        /// Gets string out of resource IDS_ACCOUNT_ERROR_PASSWORD_TOO_SHORT
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_PASSWORD_TOO_SHORT => StringLoader.LoadString(@"IDS_ACCOUNT_ERROR_PASSWORD_TOO_SHORT");

        /// <summary>
        /// Gets string out of resource IDS_ADD
        /// </summary>
        public static string IDS_ADD => StringLoader.LoadString(@"IDS_ADD");

        /// <summary>
        /// Gets string out of resource IDS_ADD_MANY_PHOTOS_MANY_VIDEOS
        /// </summary>
        public static string IDS_ADD_MANY_PHOTOS_MANY_VIDEOS => StringLoader.LoadString(@"IDS_ADD_MANY_PHOTOS_MANY_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_ADD_MANY_PHOTOS_ONE_VIDEO
        /// </summary>
        public static string IDS_ADD_MANY_PHOTOS_ONE_VIDEO => StringLoader.LoadString(@"IDS_ADD_MANY_PHOTOS_ONE_VIDEO");

        /// <summary>
        /// Gets string out of resource IDS_ADD_MANY_PHOTOS_ZERO_VIDEOS
        /// </summary>
        public static string IDS_ADD_MANY_PHOTOS_ZERO_VIDEOS => StringLoader.LoadString(@"IDS_ADD_MANY_PHOTOS_ZERO_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_ADD_MANY_SONGS
        /// </summary>
        public static string IDS_ADD_MANY_SONGS => StringLoader.LoadString(@"IDS_ADD_MANY_SONGS");

        /// <summary>
        /// Gets string out of resource IDS_ADD_ONE_PHOTO_MANY_VIDEOS
        /// </summary>
        public static string IDS_ADD_ONE_PHOTO_MANY_VIDEOS => StringLoader.LoadString(@"IDS_ADD_ONE_PHOTO_MANY_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_ADD_ONE_PHOTO_ONE_VIDEO
        /// </summary>
        public static string IDS_ADD_ONE_PHOTO_ONE_VIDEO => StringLoader.LoadString(@"IDS_ADD_ONE_PHOTO_ONE_VIDEO");

        /// <summary>
        /// Gets string out of resource IDS_ADD_ONE_PHOTO_ZERO_VIDEOS
        /// </summary>
        public static string IDS_ADD_ONE_PHOTO_ZERO_VIDEOS => StringLoader.LoadString(@"IDS_ADD_ONE_PHOTO_ZERO_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_ADD_ONE_SONG
        /// </summary>
        public static string IDS_ADD_ONE_SONG => StringLoader.LoadString(@"IDS_ADD_ONE_SONG");

        /// <summary>
        /// Gets string out of resource IDS_ADD_TO
        /// </summary>
        public static string IDS_ADD_TO => StringLoader.LoadString(@"IDS_ADD_TO");

        /// <summary>
        /// Gets string out of resource IDS_ADD_ZERO_PHOTOS_MANY_VIDEOS
        /// </summary>
        public static string IDS_ADD_ZERO_PHOTOS_MANY_VIDEOS => StringLoader.LoadString(@"IDS_ADD_ZERO_PHOTOS_MANY_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_ADD_ZERO_PHOTOS_ONE_VIDEO
        /// </summary>
        public static string IDS_ADD_ZERO_PHOTOS_ONE_VIDEO => StringLoader.LoadString(@"IDS_ADD_ZERO_PHOTOS_ONE_VIDEO");

        /// <summary>
        /// Gets string out of resource IDS_ALBUM
        /// </summary>
        public static string IDS_ALBUM => StringLoader.LoadString(@"IDS_ALBUM");

        /// <summary>
        /// Gets string out of resource IDS_ALBUMS
        /// </summary>
        public static string IDS_ALBUMS => StringLoader.LoadString(@"IDS_ALBUMS");

        /// <summary>
        /// Gets string out of resource IDS_APP_TITLE
        /// </summary>
        public static string IDS_APP_TITLE => StringLoader.LoadString(@"IDS_APP_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_ASPECT_RATIO
        /// </summary>
        public static string IDS_ASPECT_RATIO => StringLoader.LoadString(@"IDS_ASPECT_RATIO");

        /// <summary>
        /// Gets string out of resource IDS_AUDIO_BITRATE
        /// </summary>
        public static string IDS_AUDIO_BITRATE => StringLoader.LoadString(@"IDS_AUDIO_BITRATE");

        /// <summary>
        /// Gets string out of resource IDS_AUDIO_CHANNEL
        /// </summary>
        public static string IDS_AUDIO_CHANNEL => StringLoader.LoadString(@"IDS_AUDIO_CHANNEL");

        /// <summary>
        /// Gets string out of resource IDS_AUDIO_CHANNEL_FORMATTER
        /// </summary>
        public static string IDS_AUDIO_CHANNEL_FORMATTER => StringLoader.LoadString(@"IDS_AUDIO_CHANNEL_FORMATTER");

        /// <summary>
        /// Gets string out of resource IDS_BITRATE
        /// </summary>
        public static string IDS_BITRATE => StringLoader.LoadString(@"IDS_BITRATE");

        /// <summary>
        /// Gets string out of resource IDS_BIU_LOGIN_ACCOUNT
        /// </summary>
        public static string IDS_BIU_LOGIN_ACCOUNT => StringLoader.LoadString(@"IDS_BIU_LOGIN_ACCOUNT");

        /// <summary>
        /// Gets string out of resource IDS_BIU_UPLOAD_LIMITATION
        /// </summary>
        public static string IDS_BIU_UPLOAD_LIMITATION => StringLoader.LoadString(@"IDS_BIU_UPLOAD_LIMITATION");

        /// <summary>
        /// Gets string out of resource IDS_BRWIZARD_RUNNING
        /// </summary>
        public static string IDS_BRWIZARD_RUNNING => StringLoader.LoadString(@"IDS_BRWIZARD_RUNNING");

        /// <summary>
        /// Gets string out of resource IDS_BRW_BACKUP
        /// </summary>
        public static string IDS_BRW_BACKUP => StringLoader.LoadString(@"IDS_BRW_BACKUP");

        /// <summary>
        /// Gets string out of resource IDS_BRW_RESTORE
        /// </summary>
        public static string IDS_BRW_RESTORE => StringLoader.LoadString(@"IDS_BRW_RESTORE");

        /// <summary>
        /// Gets string out of resource IDS_BURNING_ROM_APP_NOT_OPENED
        /// </summary>
        public static string IDS_BURNING_ROM_APP_NOT_OPENED => StringLoader.LoadString(@"IDS_BURNING_ROM_APP_NOT_OPENED");

        /// <summary>
        /// Gets string out of resource IDS_BUTTON_CREATE_NEW
        /// </summary>
        public static string IDS_BUTTON_CREATE_NEW => StringLoader.LoadString(@"IDS_BUTTON_CREATE_NEW");

        /// <summary>
        /// Gets string out of resource IDS_BUTTON_MORE
        /// </summary>
        public static string IDS_BUTTON_MORE => StringLoader.LoadString(@"IDS_BUTTON_MORE");

        /// <summary>
        /// Gets string out of resource IDS_CAMERA_MODEL
        /// </summary>
        public static string IDS_CAMERA_MODEL => StringLoader.LoadString(@"IDS_CAMERA_MODEL");

        /// <summary>
        /// Gets string out of resource IDS_CANNOT_CLOSE_BUT_CAN_ABORT
        /// </summary>
        public static string IDS_CANNOT_CLOSE_BUT_CAN_ABORT => StringLoader.LoadString(@"IDS_CANNOT_CLOSE_BUT_CAN_ABORT");

        /// <summary>
        /// Gets string out of resource IDS_CANNOT_CLOSE_CANNOT_ABORT
        /// </summary>
        public static string IDS_CANNOT_CLOSE_CANNOT_ABORT => StringLoader.LoadString(@"IDS_CANNOT_CLOSE_CANNOT_ABORT");

        /// <summary>
        /// Gets string out of resource IDS_CANNOT_FIND_DEVICE
        /// </summary>
        public static string IDS_CANNOT_FIND_DEVICE => StringLoader.LoadString(@"IDS_CANNOT_FIND_DEVICE");

        /// <summary>
        /// Gets string out of resource IDS_COMMENT
        /// </summary>
        public static string IDS_COMMENT => StringLoader.LoadString(@"IDS_COMMENT");

        /// <summary>
        /// Gets string out of resource IDS_DATABASE_NOT_AVAILABLE_DESCRIPTION3
        /// </summary>
        public static string IDS_DATABASE_NOT_AVAILABLE_DESCRIPTION3 => StringLoader.LoadString(@"IDS_DATABASE_NOT_AVAILABLE_DESCRIPTION3");

        /// <summary>
        /// Gets string out of resource IDS_DATABASE_NOT_AVAILABLE_DESCRIPTION4
        /// </summary>
        public static string IDS_DATABASE_NOT_AVAILABLE_DESCRIPTION4 => StringLoader.LoadString(@"IDS_DATABASE_NOT_AVAILABLE_DESCRIPTION4");

        /// <summary>
        /// Gets string out of resource IDS_DATE
        /// </summary>
        public static string IDS_DATE => StringLoader.LoadString(@"IDS_DATE");

        /// <summary>
        /// Gets string out of resource IDS_DAY
        /// </summary>
        public static string IDS_DAY => StringLoader.LoadString(@"IDS_DAY");

        /// <summary>
        /// Gets string out of resource IDS_DAYS
        /// </summary>
        public static string IDS_DAYS => StringLoader.LoadString(@"IDS_DAYS");

        /// <summary>
        /// Gets string out of resource IDS_DELETE_WATCHLIST
        /// </summary>
        public static string IDS_DELETE_WATCHLIST => StringLoader.LoadString(@"IDS_DELETE_WATCHLIST");

        /// <summary>
        /// Gets string out of resource IDS_DISCCOPYPLUGIN_ERROR_NO_ACCESS_TO_TEMP_IMAGE_FOLDER
        /// </summary>
        public static string IDS_DISCCOPYPLUGIN_ERROR_NO_ACCESS_TO_TEMP_IMAGE_FOLDER => StringLoader.LoadString(@"IDS_DISCCOPYPLUGIN_ERROR_NO_ACCESS_TO_TEMP_IMAGE_FOLDER");

        /// <summary>
        /// Gets string out of resource IDS_DLNA_CONNECTING_TO
        /// </summary>
        public static string IDS_DLNA_CONNECTING_TO => StringLoader.LoadString(@"IDS_DLNA_CONNECTING_TO");

        /// <summary>
        /// Gets string out of resource IDS_DLNA_MY_COMPUTER
        /// </summary>
        public static string IDS_DLNA_MY_COMPUTER => StringLoader.LoadString(@"IDS_DLNA_MY_COMPUTER");

        /// <summary>
        /// Gets string out of resource IDS_DLNA_SHOWSTREAMINFODIALOG
        /// </summary>
        public static string IDS_DLNA_SHOWSTREAMINFODIALOG => StringLoader.LoadString(@"IDS_DLNA_SHOWSTREAMINFODIALOG");

        /// <summary>
        /// Gets string out of resource IDS_DLNA_TOOLTIP_DEVICE
        /// </summary>
        public static string IDS_DLNA_TOOLTIP_DEVICE => StringLoader.LoadString(@"IDS_DLNA_TOOLTIP_DEVICE");

        /// <summary>
        /// Gets string out of resource IDS_DOWNLOAD_NOT_ENOUGH_SPACE_WARNING_CONTENT
        /// </summary>
        public static string IDS_DOWNLOAD_NOT_ENOUGH_SPACE_WARNING_CONTENT => StringLoader.LoadString(@"IDS_DOWNLOAD_NOT_ENOUGH_SPACE_WARNING_CONTENT");

        /// <summary>
        /// Gets string out of resource IDS_DOWNLOAD_NOT_ENOUGH_SPACE_WARNING_CONTENT_SINGLE_FILE
        /// </summary>
        public static string IDS_DOWNLOAD_NOT_ENOUGH_SPACE_WARNING_CONTENT_SINGLE_FILE => StringLoader.LoadString(@"IDS_DOWNLOAD_NOT_ENOUGH_SPACE_WARNING_CONTENT_SINGLE_FILE");

        /// <summary>
        /// Gets string out of resource IDS_DURATION
        /// </summary>
        public static string IDS_DURATION => StringLoader.LoadString(@"IDS_DURATION");

        /// <summary>
        /// Gets string out of resource IDS_EDIT_VIDEOS_WITH_ELLEMEX_VIDEO
        /// </summary>
        public static string IDS_EDIT_VIDEOS_WITH_ELLEMEX_VIDEO => StringLoader.LoadString(@"IDS_EDIT_VIDEOS_WITH_ELLEMEX_VIDEO");

        /// <summary>
        /// Gets string out of resource IDS_EDIT_VIDEOS_WITH_SELLEVAN
        /// </summary>
        public static string IDS_EDIT_VIDEOS_WITH_SELLEVAN => StringLoader.LoadString(@"IDS_EDIT_VIDEOS_WITH_SELLEVAN");

        /// <summary>
        /// Gets string out of resource IDS_EDIT_VIDEO_WITH_ELLEMEX_VIDEO
        /// </summary>
        public static string IDS_EDIT_VIDEO_WITH_ELLEMEX_VIDEO => StringLoader.LoadString(@"IDS_EDIT_VIDEO_WITH_ELLEMEX_VIDEO");

        /// <summary>
        /// Gets string out of resource IDS_EDIT_VIDEO_WITH_SELLEVAN
        /// </summary>
        public static string IDS_EDIT_VIDEO_WITH_SELLEVAN => StringLoader.LoadString(@"IDS_EDIT_VIDEO_WITH_SELLEVAN");

        /// <summary>
        /// Gets string out of resource IDS_ELLEMEX_BACKITUP
        /// </summary>
        public static string IDS_ELLEMEX_BACKITUP => StringLoader.LoadString(@"IDS_ELLEMEX_BACKITUP");

        /// <summary>
        /// Gets string out of resource IDS_EMPTY
        /// </summary>
        public static string IDS_EMPTY => StringLoader.LoadString(@"IDS_EMPTY");

        /// <summary>
        /// Gets string out of resource IDS_ENCODE_MEDIA_WITH_ELLEMEX_RECODE
        /// </summary>
        public static string IDS_ENCODE_MEDIA_WITH_ELLEMEX_RECODE => StringLoader.LoadString(@"IDS_ENCODE_MEDIA_WITH_ELLEMEX_RECODE");

        /// <summary>
        /// Gets string out of resource IDS_ENCODE_VIDEOS_WITH_ELLEMEX_RECODE
        /// </summary>
        public static string IDS_ENCODE_VIDEOS_WITH_ELLEMEX_RECODE => StringLoader.LoadString(@"IDS_ENCODE_VIDEOS_WITH_ELLEMEX_RECODE");

        /// <summary>
        /// Gets string out of resource IDS_ENCODE_VIDEO_WITH_ELLEMEX_RECODE
        /// </summary>
        public static string IDS_ENCODE_VIDEO_WITH_ELLEMEX_RECODE => StringLoader.LoadString(@"IDS_ENCODE_VIDEO_WITH_ELLEMEX_RECODE");

        /// <summary>
        /// Gets string out of resource IDS_EPISODES_SELECTED
        /// </summary>
        public static string IDS_EPISODES_SELECTED => StringLoader.LoadString(@"IDS_EPISODES_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_EPISODE_TITLE
        /// </summary>
        public static string IDS_EPISODE_TITLE => StringLoader.LoadString(@"IDS_EPISODE_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_ERROR
        /// </summary>
        public static string IDS_ERROR => StringLoader.LoadString(@"IDS_ERROR");

        /// <summary>
        /// Gets string out of resource IDS_EXPOSURE_TIME
        /// </summary>
        public static string IDS_EXPOSURE_TIME => StringLoader.LoadString(@"IDS_EXPOSURE_TIME");

        /// <summary>
        /// Gets string out of resource IDS_EXPOSURE_TIME_FORMATTER
        /// </summary>
        public static string IDS_EXPOSURE_TIME_FORMATTER => StringLoader.LoadString(@"IDS_EXPOSURE_TIME_FORMATTER");

        /// <summary>
        /// Gets string out of resource IDS_FILE_NAME
        /// </summary>
        public static string IDS_FILE_NAME => StringLoader.LoadString(@"IDS_FILE_NAME");

        /// <summary>
        /// Gets string out of resource IDS_FILE_ORIGINAL_TITLE
        /// </summary>
        public static string IDS_FILE_ORIGINAL_TITLE => StringLoader.LoadString(@"IDS_FILE_ORIGINAL_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_FILE_SIZE
        /// </summary>
        public static string IDS_FILE_SIZE => StringLoader.LoadString(@"IDS_FILE_SIZE");

        /// <summary>
        /// Gets string out of resource IDS_FILE_TITLE
        /// </summary>
        public static string IDS_FILE_TITLE => StringLoader.LoadString(@"IDS_FILE_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_FILE_TYPE
        /// </summary>
        public static string IDS_FILE_TYPE => StringLoader.LoadString(@"IDS_FILE_TYPE");

        /// <summary>
        /// Gets string out of resource IDS_FOLDERS
        /// </summary>
        public static string IDS_FOLDERS => StringLoader.LoadString(@"IDS_FOLDERS");

        /// <summary>
        /// Gets string out of resource IDS_FRAMERATE
        /// </summary>
        public static string IDS_FRAMERATE => StringLoader.LoadString(@"IDS_FRAMERATE");

        /// <summary>
        /// Gets string out of resource IDS_FRAMERATE_FORMAT
        /// </summary>
        public static string IDS_FRAMERATE_FORMAT => StringLoader.LoadString(@"IDS_FRAMERATE_FORMAT");

        /// <summary>
        /// Gets string out of resource IDS_F_STOP
        /// </summary>
        public static string IDS_F_STOP => StringLoader.LoadString(@"IDS_F_STOP");

        /// <summary>
        /// Gets string out of resource IDS_F_STOP_FORMATTER
        /// </summary>
        public static string IDS_F_STOP_FORMATTER => StringLoader.LoadString(@"IDS_F_STOP_FORMATTER");

        /// <summary>
        /// Gets string out of resource IDS_IMAGE_SCENE_TAG_TAB
        /// </summary>
        public static string IDS_IMAGE_SCENE_TAG_TAB => StringLoader.LoadString(@"IDS_IMAGE_SCENE_TAG_TAB");

        /// <summary>
        /// Gets string out of resource IDS_INSTALL_RECEIVER_ON_APPLE_TV
        /// </summary>
        public static string IDS_INSTALL_RECEIVER_ON_APPLE_TV => StringLoader.LoadString(@"IDS_INSTALL_RECEIVER_ON_APPLE_TV");

        /// <summary>
        /// Gets string out of resource IDS_INSTALL_RECEIVER_ON_SMART_TV
        /// </summary>
        public static string IDS_INSTALL_RECEIVER_ON_SMART_TV => StringLoader.LoadString(@"IDS_INSTALL_RECEIVER_ON_SMART_TV");

        /// <summary>
        /// Gets string out of resource IDS_IN_SAME_NETWORK
        /// </summary>
        public static string IDS_IN_SAME_NETWORK => StringLoader.LoadString(@"IDS_IN_SAME_NETWORK");

        /// <summary>
        /// Gets string out of resource IDS_IPTC_CITY
        /// </summary>
        public static string IDS_IPTC_CITY => StringLoader.LoadString(@"IDS_IPTC_CITY");

        /// <summary>
        /// Gets string out of resource IDS_IPTC_COPYRIGHT
        /// </summary>
        public static string IDS_IPTC_COPYRIGHT => StringLoader.LoadString(@"IDS_IPTC_COPYRIGHT");

        /// <summary>
        /// Gets string out of resource IDS_IPTC_COUNTRY
        /// </summary>
        public static string IDS_IPTC_COUNTRY => StringLoader.LoadString(@"IDS_IPTC_COUNTRY");

        /// <summary>
        /// Gets string out of resource IDS_IPTC_COUNTRY_CODE
        /// </summary>
        public static string IDS_IPTC_COUNTRY_CODE => StringLoader.LoadString(@"IDS_IPTC_COUNTRY_CODE");

        /// <summary>
        /// Gets string out of resource IDS_IPTC_CREATOR
        /// </summary>
        public static string IDS_IPTC_CREATOR => StringLoader.LoadString(@"IDS_IPTC_CREATOR");

        /// <summary>
        /// Gets string out of resource IDS_ISO_SENSITIVITY
        /// </summary>
        public static string IDS_ISO_SENSITIVITY => StringLoader.LoadString(@"IDS_ISO_SENSITIVITY");

        /// <summary>
        /// Gets string out of resource IDS_ITEM_INFO
        /// </summary>
        public static string IDS_ITEM_INFO => StringLoader.LoadString(@"IDS_ITEM_INFO");

        /// <summary>
        /// Gets string out of resource IDS_ITEM_INFO_PICTURES_RESOLUTION_FORMAT
        /// </summary>
        public static string IDS_ITEM_INFO_PICTURES_RESOLUTION_FORMAT => StringLoader.LoadString(@"IDS_ITEM_INFO_PICTURES_RESOLUTION_FORMAT");

        /// <summary>
        /// Gets string out of resource IDS_JOB_RUNNING_WARNING
        /// </summary>
        public static string IDS_JOB_RUNNING_WARNING => StringLoader.LoadString(@"IDS_JOB_RUNNING_WARNING");

        /// <summary>
        /// Gets string out of resource IDS_KNOW_HOW_LINK
        /// </summary>
        public static string IDS_KNOW_HOW_LINK => StringLoader.LoadString(@"IDS_KNOW_HOW_LINK");

        /// <summary>
        /// Gets string out of resource IDS_LIBRARY_FOLDER_REMOVEDLG_EDIT_WARNING
        /// </summary>
        public static string IDS_LIBRARY_FOLDER_REMOVEDLG_EDIT_WARNING => StringLoader.LoadString(@"IDS_LIBRARY_FOLDER_REMOVEDLG_EDIT_WARNING");

        /// <summary>
        /// Gets string out of resource IDS_LIBRARY_FOLDER_REMOVEDLG_FOLDER_HEADER
        /// </summary>
        public static string IDS_LIBRARY_FOLDER_REMOVEDLG_FOLDER_HEADER => StringLoader.LoadString(@"IDS_LIBRARY_FOLDER_REMOVEDLG_FOLDER_HEADER");

        /// <summary>
        /// Gets string out of resource IDS_LIBRARY_FOLDER_REMOVEDLG_MUSIC_HEADER
        /// </summary>
        public static string IDS_LIBRARY_FOLDER_REMOVEDLG_MUSIC_HEADER => StringLoader.LoadString(@"IDS_LIBRARY_FOLDER_REMOVEDLG_MUSIC_HEADER");

        /// <summary>
        /// Gets string out of resource IDS_LIBRARY_FOLDER_REMOVEDLG_PHOTO_HEADER
        /// </summary>
        public static string IDS_LIBRARY_FOLDER_REMOVEDLG_PHOTO_HEADER => StringLoader.LoadString(@"IDS_LIBRARY_FOLDER_REMOVEDLG_PHOTO_HEADER");

        /// <summary>
        /// Gets string out of resource IDS_PLAYLISTS
        /// </summary>
        public static string IDS_PLAYLISTS => StringLoader.LoadString(@"IDS_PLAYLISTS");

        /// <summary>
        /// Gets string out of resource IDS_LIBRARY_FOLDER_REMOVEDLG_PLAYLIST_WARNING
        /// </summary>
        public static string IDS_LIBRARY_FOLDER_REMOVEDLG_PLAYLIST_WARNING => StringLoader.LoadString(@"IDS_LIBRARY_FOLDER_REMOVEDLG_PLAYLIST_WARNING");

        /// <summary>
        /// Gets string out of resource IDS_LIBRARY_FOLDER_REMOVEDLG_QUESTION
        /// </summary>
        public static string IDS_LIBRARY_FOLDER_REMOVEDLG_QUESTION => StringLoader.LoadString(@"IDS_LIBRARY_FOLDER_REMOVEDLG_QUESTION");

        /// <summary>
        /// Gets string out of resource IDS_LIBRARY_FOLDER_REMOVEDLG_SLIDESHOW_WARNING
        /// </summary>
        public static string IDS_LIBRARY_FOLDER_REMOVEDLG_SLIDESHOW_WARNING => StringLoader.LoadString(@"IDS_LIBRARY_FOLDER_REMOVEDLG_SLIDESHOW_WARNING");

        /// <summary>
        /// Gets string out of resource IDS_LIBRARY_FOLDER_REMOVEDLG_TITLE
        /// </summary>
        public static string IDS_LIBRARY_FOLDER_REMOVEDLG_TITLE => StringLoader.LoadString(@"IDS_LIBRARY_FOLDER_REMOVEDLG_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_LIBRARY_FOLDER_REMOVEDLG_VIDEO_HEADER
        /// </summary>
        public static string IDS_LIBRARY_FOLDER_REMOVEDLG_VIDEO_HEADER => StringLoader.LoadString(@"IDS_LIBRARY_FOLDER_REMOVEDLG_VIDEO_HEADER");

        /// <summary>
        /// Gets string out of resource IDS_MANY_PHOTOS
        /// </summary>
        public static string IDS_MANY_PHOTOS => StringLoader.LoadString(@"IDS_MANY_PHOTOS");

        /// <summary>
        /// Gets string out of resource IDS_MANY_PHOTOS_MANY_VIDEOS
        /// </summary>
        public static string IDS_MANY_PHOTOS_MANY_VIDEOS => StringLoader.LoadString(@"IDS_MANY_PHOTOS_MANY_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_MANY_PHOTOS_ONE_VIDEO
        /// </summary>
        public static string IDS_MANY_PHOTOS_ONE_VIDEO => StringLoader.LoadString(@"IDS_MANY_PHOTOS_ONE_VIDEO");

        /// <summary>
        /// Gets string out of resource IDS_MANY_PHOTOS_ZERO_VIDEOS
        /// </summary>
        public static string IDS_MANY_PHOTOS_ZERO_VIDEOS => StringLoader.LoadString(@"IDS_MANY_PHOTOS_ZERO_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_MANY_SONGS
        /// </summary>
        public static string IDS_MANY_SONGS => StringLoader.LoadString(@"IDS_MANY_SONGS");

        /// <summary>
        /// Gets string out of resource IDS_MARKED
        /// </summary>
        public static string IDS_MARKED => StringLoader.LoadString(@"IDS_MARKED");

        /// <summary>
        /// Gets string out of resource IDS_MEDIAITEM_FILTERBY_ALL
        /// </summary>
        public static string IDS_MEDIAITEM_FILTERBY_ALL => StringLoader.LoadString(@"IDS_MEDIAITEM_FILTERBY_ALL");

        /// <summary>
        /// Gets string out of resource IDS_MEDIAITEM_GROUPBY_FOLDER
        /// </summary>
        public static string IDS_MEDIAITEM_GROUPBY_FOLDER => StringLoader.LoadString(@"IDS_MEDIAITEM_GROUPBY_FOLDER");

        /// <summary>
        /// Gets string out of resource IDS_MEDIAITEM_SEARCHEMPTY
        /// </summary>
        public static string IDS_MEDIAITEM_SEARCHEMPTY => StringLoader.LoadString(@"IDS_MEDIAITEM_SEARCHEMPTY");

        /// <summary>
        /// Gets string out of resource IDS_MEDIATYPE_AUDIO
        /// </summary>
        public static string IDS_MEDIATYPE_AUDIO => StringLoader.LoadString(@"IDS_MEDIATYPE_AUDIO");

        /// <summary>
        /// Gets string out of resource IDS_MEDIA_INFO_FACES
        /// </summary>
        public static string IDS_MEDIA_INFO_FACES => StringLoader.LoadString(@"IDS_MEDIA_INFO_FACES");

        /// <summary>
        /// Gets string out of resource IDS_MEDIA_INFO_PLACES
        /// </summary>
        public static string IDS_MEDIA_INFO_PLACES => StringLoader.LoadString(@"IDS_MEDIA_INFO_PLACES");

        /// <summary>
        /// Gets string out of resource IDS_MEDIA_INFO_TAGS
        /// </summary>
        public static string IDS_MEDIA_INFO_TAGS => StringLoader.LoadString(@"IDS_MEDIA_INFO_TAGS");

        /// <summary>
        /// Gets string out of resource IDS_MODIFIED_DATE
        /// </summary>
        public static string IDS_MODIFIED_DATE => StringLoader.LoadString(@"IDS_MODIFIED_DATE");

        /// <summary>
        /// Gets string out of resource IDS_MOVIES
        /// </summary>
        public static string IDS_MOVIES => StringLoader.LoadString(@"IDS_MOVIES");

        /// <summary>
        /// Gets string out of resource IDS_MOVIES_SELECTED
        /// </summary>
        public static string IDS_MOVIES_SELECTED => StringLoader.LoadString(@"IDS_MOVIES_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_MOVIE_ALBUM
        /// </summary>
        public static string IDS_MOVIE_ALBUM => StringLoader.LoadString(@"IDS_MOVIE_ALBUM");

        /// <summary>
        /// Gets string out of resource IDS_MOVIE_SEARCH_TIP
        /// </summary>
        public static string IDS_MOVIE_SEARCH_TIP => StringLoader.LoadString(@"IDS_MOVIE_SEARCH_TIP");

        /// <summary>
        /// Gets string out of resource IDS_ONEDRIVE_CLIENT_NOT_RUNNING
        /// </summary>
        public static string IDS_ONEDRIVE_CLIENT_NOT_RUNNING => StringLoader.LoadString(@"IDS_ONEDRIVE_CLIENT_NOT_RUNNING");

        /// <summary>
        /// Gets string out of resource IDS_ONEDRIVE_ACCESS_ONLINE
        /// </summary>
        public static string IDS_ONEDRIVE_ACCESS_ONLINE => StringLoader.LoadString(@"IDS_ONEDRIVE_ACCESS_ONLINE");

        /// <summary>
        /// Gets string out of resource IDS_ONEDRIVE_REFRESH_ONLINE_TOOLTIP
        /// </summary>
        public static string IDS_ONEDRIVE_REFRESH_ONLINE_TOOLTIP => StringLoader.LoadString(@"IDS_ONEDRIVE_REFRESH_ONLINE_TOOLTIP");

        /// <summary>
        /// Gets string out of resource IDS_ONEDRIVE_NOT_ACCESS_ONLINE
        /// </summary>
        public static string IDS_ONEDRIVE_NOT_ACCESS_ONLINE => StringLoader.LoadString(@"IDS_ONEDRIVE_NOT_ACCESS_ONLINE");

        /// <summary>
        /// Gets string out of resource IDS_MAIL_NETWORK_NOT_AVAILABLE
        /// </summary>
        public static string IDS_MAIL_NETWORK_NOT_AVAILABLE => StringLoader.LoadString(@"IDS_MAIL_NETWORK_NOT_AVAILABLE");

        /// <summary>
        /// Gets string out of resource IDS_ONE_DRIVE_REMOVE_OFFLINE_ONLY
        /// </summary>
        public static string IDS_ONE_DRIVE_REMOVE_OFFLINE_ONLY => StringLoader.LoadString(@"IDS_ONE_DRIVE_REMOVE_OFFLINE_ONLY");

        /// <summary>
        /// Gets string out of resource IDS_ONE_DRIVE_LIST_OFFLINE_ONLY
        /// </summary>
        public static string IDS_ONE_DRIVE_LIST_OFFLINE_ONLY => StringLoader.LoadString(@"IDS_ONE_DRIVE_LIST_OFFLINE_ONLY");

        /// <summary>
        /// Gets string out of resource IDS_ONE_PHOTO2
        /// </summary>
        public static string IDS_ONE_PHOTO2 => StringLoader.LoadString(@"IDS_ONE_PHOTO2");

        /// <summary>
        /// Gets string out of resource IDS_ONE_PHOTO_MANY_VIDEOS
        /// </summary>
        public static string IDS_ONE_PHOTO_MANY_VIDEOS => StringLoader.LoadString(@"IDS_ONE_PHOTO_MANY_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_ONE_PHOTO_ONE_VIDEO
        /// </summary>
        public static string IDS_ONE_PHOTO_ONE_VIDEO => StringLoader.LoadString(@"IDS_ONE_PHOTO_ONE_VIDEO");

        /// <summary>
        /// Gets string out of resource IDS_ONE_PHOTO_ZERO_VIDEOS
        /// </summary>
        public static string IDS_ONE_PHOTO_ZERO_VIDEOS => StringLoader.LoadString(@"IDS_ONE_PHOTO_ZERO_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_ONE_SONG
        /// </summary>
        public static string IDS_ONE_SONG => StringLoader.LoadString(@"IDS_ONE_SONG");

        /// <summary>
        /// Gets string out of resource IDS_OPEN_CALMEVAN
        /// </summary>
        public static string IDS_OPEN_CALMEVAN => StringLoader.LoadString(@"IDS_OPEN_CALMEVAN");

        /// <summary>
        /// Gets string out of resource IDS_OPEN_DUPLICATE
        /// </summary>
        public static string IDS_OPEN_DUPLICATE => StringLoader.LoadString(@"IDS_OPEN_DUPLICATE");

        /// <summary>
        /// Gets string out of resource IDS_OPTIONDLG_DRIVETYPE_CDROM
        /// </summary>
        public static string IDS_OPTIONDLG_DRIVETYPE_CDROM => StringLoader.LoadString(@"IDS_OPTIONDLG_DRIVETYPE_CDROM");

        /// <summary>
        /// Gets string out of resource IDS_OPTIONDLG_DRIVETYPE_FIXED
        /// </summary>
        public static string IDS_OPTIONDLG_DRIVETYPE_FIXED => StringLoader.LoadString(@"IDS_OPTIONDLG_DRIVETYPE_FIXED");

        /// <summary>
        /// Gets string out of resource IDS_OPTIONDLG_DRIVETYPE_NETWORK
        /// </summary>
        public static string IDS_OPTIONDLG_DRIVETYPE_NETWORK => StringLoader.LoadString(@"IDS_OPTIONDLG_DRIVETYPE_NETWORK");

        /// <summary>
        /// Gets string out of resource IDS_OPTIONDLG_DRIVETYPE_RAM
        /// </summary>
        public static string IDS_OPTIONDLG_DRIVETYPE_RAM => StringLoader.LoadString(@"IDS_OPTIONDLG_DRIVETYPE_RAM");

        /// <summary>
        /// Gets string out of resource IDS_OPTIONDLG_DRIVETYPE_REMOVABLE
        /// </summary>
        public static string IDS_OPTIONDLG_DRIVETYPE_REMOVABLE => StringLoader.LoadString(@"IDS_OPTIONDLG_DRIVETYPE_REMOVABLE");

        /// <summary>
        /// Gets string out of resource IDS_OPTIONDLG_DRIVETYPE_UNKNOWN
        /// </summary>
        public static string IDS_OPTIONDLG_DRIVETYPE_UNKNOWN => StringLoader.LoadString(@"IDS_OPTIONDLG_DRIVETYPE_UNKNOWN");

        /// <summary>
        /// Gets string out of resource IDS_PHOTOS_SELECTED
        /// </summary>
        public static string IDS_PHOTOS_SELECTED => StringLoader.LoadString(@"IDS_PHOTOS_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_PHOTOS_VIDEOS_SELECTED
        /// </summary>
        public static string IDS_PHOTOS_VIDEOS_SELECTED => StringLoader.LoadString(@"IDS_PHOTOS_VIDEOS_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_PHOTOS_VIDEO_SELECTED
        /// </summary>
        public static string IDS_PHOTOS_VIDEO_SELECTED => StringLoader.LoadString(@"IDS_PHOTOS_VIDEO_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_PHOTO_SELECTED
        /// </summary>
        public static string IDS_PHOTO_SELECTED => StringLoader.LoadString(@"IDS_PHOTO_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_PHOTO_VIDEOS_SELECTED
        /// </summary>
        public static string IDS_PHOTO_VIDEOS_SELECTED => StringLoader.LoadString(@"IDS_PHOTO_VIDEOS_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_PHOTO_VIDEO_SELECTED
        /// </summary>
        public static string IDS_PHOTO_VIDEO_SELECTED => StringLoader.LoadString(@"IDS_PHOTO_VIDEO_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_PLAY
        /// </summary>
        public static string IDS_PLAY => StringLoader.LoadString(@"IDS_PLAY");

        /// <summary>
        /// Gets string out of resource IDS_POSTER_MORE_THAN_TEN
        /// </summary>
        public static string IDS_POSTER_MORE_THAN_TEN => StringLoader.LoadString(@"IDS_POSTER_MORE_THAN_TEN");

        /// <summary>
        /// Gets string out of resource IDS_PUBLISH_DISC_NAME_DEFAULT
        /// </summary>
        public static string IDS_PUBLISH_DISC_NAME_DEFAULT => StringLoader.LoadString(@"IDS_PUBLISH_DISC_NAME_DEFAULT");

        /// <summary>
        /// Gets string out of resource IDS_REINSTALL_DUPLICATE
        /// </summary>
        public static string IDS_REINSTALL_DUPLICATE => StringLoader.LoadString(@"IDS_REINSTALL_DUPLICATE");

        /// <summary>
        /// Gets string out of resource IDS_RELEASED_DATE
        /// </summary>
        public static string IDS_RELEASED_DATE => StringLoader.LoadString(@"IDS_RELEASED_DATE");

        /// <summary>
        /// Gets string out of resource IDS_REMOVE_DUPLICATES
        /// </summary>
        public static string IDS_REMOVE_DUPLICATES => StringLoader.LoadString(@"IDS_REMOVE_DUPLICATES");

        /// <summary>
        /// Gets string out of resource IDS_REMOVE_FOLDER_PROMPT1
        /// </summary>
        public static string IDS_REMOVE_FOLDER_PROMPT1 => StringLoader.LoadString(@"IDS_REMOVE_FOLDER_PROMPT1");

        /// <summary>
        /// Gets string out of resource IDS_REMOVE_FOLDER_PROMPT2
        /// </summary>
        public static string IDS_REMOVE_FOLDER_PROMPT2 => StringLoader.LoadString(@"IDS_REMOVE_FOLDER_PROMPT2");

        /// <summary>
        /// Gets string out of resource IDS_REMOVE_IPTC_MESSAGE
        /// </summary>
        public static string IDS_REMOVE_IPTC_MESSAGE => StringLoader.LoadString(@"IDS_REMOVE_IPTC_MESSAGE");

        /// <summary>
        /// Gets string out of resource IDS_RESOLUTION
        /// </summary>
        public static string IDS_RESOLUTION => StringLoader.LoadString(@"IDS_RESOLUTION");

        /// <summary>
        /// Gets string out of resource IDS_SEASONS_SELECTED
        /// </summary>
        public static string IDS_SEASONS_SELECTED => StringLoader.LoadString(@"IDS_SEASONS_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_SEASON_TITLE
        /// </summary>
        public static string IDS_SEASON_TITLE => StringLoader.LoadString(@"IDS_SEASON_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_ALREADY_LOGIN
        /// </summary>
        public static string IDS_SEND_IT_ALREADY_LOGIN => StringLoader.LoadString(@"IDS_SEND_IT_ALREADY_LOGIN");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_CANCEL_PROMPT
        /// </summary>
        public static string IDS_SEND_IT_CANCEL_PROMPT => StringLoader.LoadString(@"IDS_SEND_IT_CANCEL_PROMPT");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_EMPTY_PROCESS_FAILURES_DESCRIPTION1
        /// </summary>
        public static string IDS_SEND_IT_EMPTY_PROCESS_FAILURES_DESCRIPTION1 => StringLoader.LoadString(@"IDS_SEND_IT_EMPTY_PROCESS_FAILURES_DESCRIPTION1");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_ERROR_EMAIL
        /// </summary>
        public static string IDS_SEND_IT_ERROR_EMAIL => StringLoader.LoadString(@"IDS_SEND_IT_ERROR_EMAIL");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_ERROR_NOT_MATCH
        /// </summary>
        public static string IDS_SEND_IT_ERROR_NOT_MATCH => StringLoader.LoadString(@"IDS_SEND_IT_ERROR_NOT_MATCH");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_ERROR_PASSWORD
        /// </summary>
        public static string IDS_SEND_IT_ERROR_PASSWORD => StringLoader.LoadString(@"IDS_SEND_IT_ERROR_PASSWORD");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_REGISTRY
        /// </summary>
        public static string IDS_SEND_IT_REGISTRY => StringLoader.LoadString(@"IDS_SEND_IT_REGISTRY");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_SENT
        /// </summary>
        public static string IDS_SEND_IT_SENT => StringLoader.LoadString(@"IDS_SEND_IT_SENT");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_SPACE_NOT_ENOUGH
        /// </summary>
        public static string IDS_SEND_IT_SPACE_NOT_ENOUGH => StringLoader.LoadString(@"IDS_SEND_IT_SPACE_NOT_ENOUGH");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_TITLE
        /// </summary>
        public static string IDS_SEND_IT_TITLE => StringLoader.LoadString(@"IDS_SEND_IT_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_SIGN_OUT_JOB_RUNNING_WARNING
        /// </summary>
        public static string IDS_SIGN_OUT_JOB_RUNNING_WARNING => StringLoader.LoadString(@"IDS_SIGN_OUT_JOB_RUNNING_WARNING");

        /// <summary>
        /// Gets string out of resource IDS_STORAGE_LOCATION
        /// </summary>
        public static string IDS_STORAGE_LOCATION => StringLoader.LoadString(@"IDS_STORAGE_LOCATION");

        /// <summary>
        /// Gets string out of resource IDS_TAKEN_DATE
        /// </summary>
        public static string IDS_TAKEN_DATE => StringLoader.LoadString(@"IDS_TAKEN_DATE");

        /// <summary>
        /// Gets string out of resource IDS_TOTAL_SIZE
        /// </summary>
        public static string IDS_TOTAL_SIZE => StringLoader.LoadString(@"IDS_TOTAL_SIZE");

        /// <summary>
        /// Gets string out of resource IDS_TRY_ELLEMEX_STREAMING_HARDWARE
        /// </summary>
        public static string IDS_TRY_ELLEMEX_STREAMING_HARDWARE => StringLoader.LoadString(@"IDS_TRY_ELLEMEX_STREAMING_HARDWARE");

        /// <summary>
        /// Gets string out of resource IDS_TVSHOW
        /// </summary>
        public static string IDS_TVSHOW => StringLoader.LoadString(@"IDS_TVSHOW");

        /// <summary>
        /// Gets string out of resource IDS_TVSHOWS_EPISODE_FORMATER
        /// </summary>
        public static string IDS_TVSHOWS_EPISODE_FORMATER => StringLoader.LoadString(@"IDS_TVSHOWS_EPISODE_FORMATER");

        /// <summary>
        /// Gets string out of resource IDS_TVSHOW_SEARCH_TIP
        /// </summary>
        public static string IDS_TVSHOW_SEARCH_TIP => StringLoader.LoadString(@"IDS_TVSHOW_SEARCH_TIP");

        /// <summary>
        /// Gets string out of resource IDS_TV_SHOWS_SELECTED
        /// </summary>
        public static string IDS_TV_SHOWS_SELECTED => StringLoader.LoadString(@"IDS_TV_SHOWS_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_TV_SHOW_TITLE
        /// </summary>
        public static string IDS_TV_SHOW_TITLE => StringLoader.LoadString(@"IDS_TV_SHOW_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_UNHANDLED_EXCEPTION
        /// </summary>
        public static string IDS_UNHANDLED_EXCEPTION => StringLoader.LoadString(@"IDS_UNHANDLED_EXCEPTION");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_BITRATE_BYTES
        /// </summary>
        public static string IDS_UNIT_BITRATE_BYTES => StringLoader.LoadString(@"IDS_UNIT_BITRATE_BYTES");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_BITRATE_KB
        /// </summary>
        public static string IDS_UNIT_BITRATE_KB => StringLoader.LoadString(@"IDS_UNIT_BITRATE_KB");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_BITRATE_MB
        /// </summary>
        public static string IDS_UNIT_BITRATE_MB => StringLoader.LoadString(@"IDS_UNIT_BITRATE_MB");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_BYTES
        /// </summary>
        public static string IDS_UNIT_BYTES => StringLoader.LoadString(@"IDS_UNIT_BYTES");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_FREQUENCY_BYTES
        /// </summary>
        public static string IDS_UNIT_FREQUENCY_BYTES => StringLoader.LoadString(@"IDS_UNIT_FREQUENCY_BYTES");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_FREQUENCY_KB
        /// </summary>
        public static string IDS_UNIT_FREQUENCY_KB => StringLoader.LoadString(@"IDS_UNIT_FREQUENCY_KB");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_GB
        /// </summary>
        public static string IDS_UNIT_GB => StringLoader.LoadString(@"IDS_UNIT_GB");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_KB
        /// </summary>
        public static string IDS_UNIT_KB => StringLoader.LoadString(@"IDS_UNIT_KB");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_MB
        /// </summary>
        public static string IDS_UNIT_MB => StringLoader.LoadString(@"IDS_UNIT_MB");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_PB
        /// </summary>
        public static string IDS_UNIT_PB => StringLoader.LoadString(@"IDS_UNIT_PB");

        /// <summary>
        /// Gets string out of resource IDS_UNIT_TB
        /// </summary>
        public static string IDS_UNIT_TB => StringLoader.LoadString(@"IDS_UNIT_TB");

        /// <summary>
        /// Gets string out of resource IDS_UNKNOWN
        /// </summary>
        public static string IDS_UNKNOWN => StringLoader.LoadString(@"IDS_UNKNOWN");

        /// <summary>
        /// Gets string out of resource IDS_UNKNOWN_GENRE
        /// </summary>
        public static string IDS_UNKNOWN_GENRE => StringLoader.LoadString(@"IDS_UNKNOWN_GENRE");

        /// <summary>
        /// Gets string out of resource IDS_UPGRADE_MESSAGE1
        /// </summary>
        public static string IDS_UPGRADE_MESSAGE1 => StringLoader.LoadString(@"IDS_UPGRADE_MESSAGE1");

        /// <summary>
        /// Gets string out of resource IDS_UPGRADE_MESSAGE2
        /// </summary>
        public static string IDS_UPGRADE_MESSAGE2 => StringLoader.LoadString(@"IDS_UPGRADE_MESSAGE2");

        /// <summary>
        /// Gets string out of resource IDS_UPGRADE_TITLE
        /// </summary>
        public static string IDS_UPGRADE_TITLE => StringLoader.LoadString(@"IDS_UPGRADE_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_UPLOAD_FAILED
        /// </summary>
        public static string IDS_UPLOAD_FAILED => StringLoader.LoadString(@"IDS_UPLOAD_FAILED");

        /// <summary>
        /// Gets string out of resource IDS_VIDEOS_SELECTED
        /// </summary>
        public static string IDS_VIDEOS_SELECTED => StringLoader.LoadString(@"IDS_VIDEOS_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_VIDEO_SELECTED
        /// </summary>
        public static string IDS_VIDEO_SELECTED => StringLoader.LoadString(@"IDS_VIDEO_SELECTED");

        /// <summary>
        /// Gets string out of resource IDS_VIEW_PHOTO
        /// </summary>
        public static string IDS_VIEW_PHOTO => StringLoader.LoadString(@"IDS_VIEW_PHOTO");

        /// <summary>
        /// Gets string out of resource IDS_VIEW_PHOTOS
        /// </summary>
        public static string IDS_VIEW_PHOTOS => StringLoader.LoadString(@"IDS_VIEW_PHOTOS");

        /// <summary>
        /// Gets string out of resource IDS_RENAME_FILE
        /// </summary>
        public static string IDS_RENAME_FILE => StringLoader.LoadString(@"IDS_RENAME_FILE");

        /// <summary>
        /// Gets string out of resource IDS_RENAME_FILES
        /// </summary>
        public static string IDS_RENAME_FILES => StringLoader.LoadString(@"IDS_RENAME_FILES");

        /// <summary>
        /// Gets string out of resource IDS_REINSTALL_CALMEVAN
        /// </summary>
        public static string IDS_REINSTALL_CALMEVAN => StringLoader.LoadString(@"IDS_REINSTALL_CALMEVAN");

        /// <summary>
        /// Gets string out of resource IDS_WANT_TO_CONTINUE
        /// </summary>
        public static string IDS_WANT_TO_CONTINUE => StringLoader.LoadString(@"IDS_WANT_TO_CONTINUE");

        /// <summary>
        /// Gets string out of resource IDS_WARNING
        /// </summary>
        public static string IDS_WARNING => StringLoader.LoadString(@"IDS_WARNING");

        /// <summary>
        /// Gets string out of resource IDS_YEAR
        /// </summary>
        public static string IDS_YEAR => StringLoader.LoadString(@"IDS_YEAR");

        /// <summary>
        /// Gets string out of resource IDS_ZERO_PHOTOS
        /// </summary>
        public static string IDS_ZERO_PHOTOS => StringLoader.LoadString(@"IDS_ZERO_PHOTOS");

        /// <summary>
        /// Gets string out of resource IDS_ZERO_PHOTOS_MANY_VIDEOS
        /// </summary>
        public static string IDS_ZERO_PHOTOS_MANY_VIDEOS => StringLoader.LoadString(@"IDS_ZERO_PHOTOS_MANY_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_ZERO_PHOTOS_ONE_VIDEO
        /// </summary>
        public static string IDS_ZERO_PHOTOS_ONE_VIDEO => StringLoader.LoadString(@"IDS_ZERO_PHOTOS_ONE_VIDEO");

        /// <summary>
        /// Gets string out of resource IDS_ZERO_PHOTOS_ZERO_VIDEOS
        /// </summary>
        public static string IDS_ZERO_PHOTOS_ZERO_VIDEOS => StringLoader.LoadString(@"IDS_ZERO_PHOTOS_ZERO_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_ZERO_SONGS
        /// </summary>
        public static string IDS_ZERO_SONGS => StringLoader.LoadString(@"IDS_ZERO_SONGS");

        /// <summary>
        /// Gets string out of resource IDS_ELLEMEX_RECODE_NOT_OPENED
        /// </summary>
        public static string IDS_ELLEMEX_RECODE_NOT_OPENED => StringLoader.LoadString(@"IDS_ELLEMEX_RECODE_NOT_OPENED");

        /// <summary>
        /// Gets string out of resource IDS_IOERROR_READ_FILEDAMAGED
        /// </summary>
        public static string IDS_IOERROR_READ_FILEDAMAGED => StringLoader.LoadString(@"IDS_IOERROR_READ_FILEDAMAGED");

        /// <summary>
        /// Gets string out of resource IDS_SHOW_ALL_FILES
        /// </summary>
        public static string IDS_SHOW_ALL_FILES => StringLoader.LoadString(@"IDS_SHOW_ALL_FILES");

        /// <summary>
        /// Gets string out of resource IDS_CPRM_NOT_SUPPORTED
        /// </summary>
        public static string IDS_CPRM_NOT_SUPPORTED => StringLoader.LoadString(@"IDS_CPRM_NOT_SUPPORTED");

        /// <summary>
        /// Gets string out of resource IDS_MY_PHOTOS
        /// </summary>
        public static string IDS_MY_PHOTOS => StringLoader.LoadString(@"IDS_MY_PHOTOS");

        /// <summary>
        /// Gets string out of resource IDS_PHOTOS
        /// </summary>
        public static string IDS_PHOTOS => StringLoader.LoadString(@"IDS_PHOTOS");

        /// <summary>
        /// Gets string out of resource IDS_BROWSING_TITLE (a format: {0} is the media kind's name)
        /// </summary>
        public static string IDS_BROWSING_TITLE => StringLoader.LoadString(@"IDS_BROWSING_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_MY_VIDEOS
        /// </summary>
        public static string IDS_MY_VIDEOS => StringLoader.LoadString(@"IDS_MY_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_VIDEOS
        /// </summary>
        public static string IDS_VIDEOS => StringLoader.LoadString(@"IDS_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_USER_DATA
        /// </summary>
        public static string IDS_USER_DATA => StringLoader.LoadString(@"IDS_USER_DATA");

        /// <summary>
        /// Gets string out of resource IDS_PROGRESSINFO_IMPORT
        /// </summary>
        public static string IDS_PROGRESSINFO_IMPORT => StringLoader.LoadString(@"IDS_PROGRESSINFO_IMPORT");
    

        // Read by the hub (MediaHub.Core).

        /// <summary>
        /// Gets string out of resource IDS_ACCOUNT_ERROR_PASSWORD_INVALID_CHARACTERS
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_PASSWORD_INVALID_CHARACTERS => StringLoader.LoadString(@"IDS_ACCOUNT_ERROR_PASSWORD_INVALID_CHARACTERS");

        /// <summary>
        /// Gets string out of resource IDS_ARTISTS
        /// </summary>
        public static string IDS_ARTISTS => StringLoader.LoadString(@"IDS_ARTISTS");

        /// <summary>
        /// Gets string out of resource IDS_BRWIZARD_AFTER_START_APP
        /// </summary>
        public static string IDS_BRWIZARD_AFTER_START_APP => StringLoader.LoadString(@"IDS_BRWIZARD_AFTER_START_APP");

        /// <summary>
        /// Gets string out of resource IDS_BRWIZARD_START_CLOSE_APP
        /// </summary>
        public static string IDS_BRWIZARD_START_CLOSE_APP => StringLoader.LoadString(@"IDS_BRWIZARD_START_CLOSE_APP");

        /// <summary>
        /// Gets string out of resource IDS_COPY_TO
        /// </summary>
        public static string IDS_COPY_TO => StringLoader.LoadString(@"IDS_COPY_TO");

        /// <summary>
        /// Gets string out of resource IDS_DIRECTORYNAME_TOOLONG
        /// </summary>
        public static string IDS_DIRECTORYNAME_TOOLONG => StringLoader.LoadString(@"IDS_DIRECTORYNAME_TOOLONG");

        /// <summary>
        /// Gets string out of resource IDS_DLNA_PLAYTO
        /// </summary>
        public static string IDS_DLNA_PLAYTO => StringLoader.LoadString(@"IDS_DLNA_PLAYTO");

        /// <summary>
        /// Gets string out of resource IDS_FILES_ARE_PROTECTED
        /// </summary>
        public static string IDS_FILES_ARE_PROTECTED => StringLoader.LoadString(@"IDS_FILES_ARE_PROTECTED");

        /// <summary>
        /// Gets string out of resource IDS_GENRES
        /// </summary>
        public static string IDS_GENRES => StringLoader.LoadString(@"IDS_GENRES");

        /// <summary>
        /// Gets string out of resource IDS_GERNARALERROR_FAIL
        /// </summary>
        public static string IDS_GERNARALERROR_FAIL => StringLoader.LoadString(@"IDS_GERNARALERROR_FAIL");

        /// <summary>
        /// Gets string out of resource IDS_GERNARALERROR_SKIP
        /// </summary>
        public static string IDS_GERNARALERROR_SKIP => StringLoader.LoadString(@"IDS_GERNARALERROR_SKIP");

        /// <summary>
        /// Gets string out of resource IDS_GERNARALERROR_SUCCESS
        /// </summary>
        public static string IDS_GERNARALERROR_SUCCESS => StringLoader.LoadString(@"IDS_GERNARALERROR_SUCCESS");

        /// <summary>
        /// Gets string out of resource IDS_GET_MOVIE_INFORMATION
        /// </summary>
        public static string IDS_GET_MOVIE_INFORMATION => StringLoader.LoadString(@"IDS_GET_MOVIE_INFORMATION");

        /// <summary>
        /// Gets string out of resource IDS_GET_TVSHOW_INFORMATION
        /// </summary>
        public static string IDS_GET_TVSHOW_INFORMATION => StringLoader.LoadString(@"IDS_GET_TVSHOW_INFORMATION");

        /// <summary>
        /// Gets string out of resource IDS_GPS_INFO
        /// </summary>
        public static string IDS_GPS_INFO => StringLoader.LoadString(@"IDS_GPS_INFO");

        /// <summary>
        /// Gets string out of resource IDS_GPS_LATITUDE
        /// </summary>
        public static string IDS_GPS_LATITUDE => StringLoader.LoadString(@"IDS_GPS_LATITUDE");

        /// <summary>
        /// Gets string out of resource IDS_GPS_LONGITUDE
        /// </summary>
        public static string IDS_GPS_LONGITUDE => StringLoader.LoadString(@"IDS_GPS_LONGITUDE");

        /// <summary>
        /// Gets string out of resource IDS_IMAGE_SCENE_TAG_PROGRESS
        /// </summary>
        public static string IDS_IMAGE_SCENE_TAG_PROGRESS => StringLoader.LoadString(@"IDS_IMAGE_SCENE_TAG_PROGRESS");

        /// <summary>
        /// Gets string out of resource IDS_IPTC_INFO
        /// </summary>
        public static string IDS_IPTC_INFO => StringLoader.LoadString(@"IDS_IPTC_INFO");

        /// <summary>
        /// Gets string out of resource IDS_NEW_FEATURE_FOLDER_MESSAGE
        /// </summary>
        public static string IDS_NEW_FEATURE_FOLDER_MESSAGE => StringLoader.LoadString(@"IDS_NEW_FEATURE_FOLDER_MESSAGE");

        /// <summary>
        /// Gets string out of resource IDS_NO_MEDIA_ITEMS_FOUND_ON_DEVICE
        /// </summary>
        public static string IDS_NO_MEDIA_ITEMS_FOUND_ON_DEVICE => StringLoader.LoadString(@"IDS_NO_MEDIA_ITEMS_FOUND_ON_DEVICE");

        /// <summary>
        /// Gets string out of resource IDS_NO_MEDIA_ITEMS_FOUND_ON_DEVICE_FORBIDDEN
        /// </summary>
        public static string IDS_NO_MEDIA_ITEMS_FOUND_ON_DEVICE_FORBIDDEN => StringLoader.LoadString(@"IDS_NO_MEDIA_ITEMS_FOUND_ON_DEVICE_FORBIDDEN");

        /// <summary>
        /// Gets string out of resource IDS_PATHNAME_TOOLONG
        /// </summary>
        public static string IDS_PATHNAME_TOOLONG => StringLoader.LoadString(@"IDS_PATHNAME_TOOLONG");

        /// <summary>
        /// Gets string out of resource IDS_PHOTOS_AND_VIDEOS
        /// </summary>
        public static string IDS_PHOTOS_AND_VIDEOS => StringLoader.LoadString(@"IDS_PHOTOS_AND_VIDEOS");

        /// <summary>
        /// Gets string out of resource IDS_PROCESS_BACKUP_NOW
        /// </summary>
        public static string IDS_PROCESS_BACKUP_NOW => StringLoader.LoadString(@"IDS_PROCESS_BACKUP_NOW");

        /// <summary>
        /// Gets string out of resource IDS_PROCESS_RESTORE_NOW
        /// </summary>
        public static string IDS_PROCESS_RESTORE_NOW => StringLoader.LoadString(@"IDS_PROCESS_RESTORE_NOW");

        /// <summary>
        /// Gets string out of resource IDS_SELECTED_DIRECTORY_IS_INVALID
        /// </summary>
        public static string IDS_SELECTED_DIRECTORY_IS_INVALID => StringLoader.LoadString(@"IDS_SELECTED_DIRECTORY_IS_INVALID");

        /// <summary>
        /// Gets string out of resource IDS_SEND_IT_CREATED
        /// </summary>
        public static string IDS_SEND_IT_CREATED => StringLoader.LoadString(@"IDS_SEND_IT_CREATED");

        /// <summary>
        /// Gets string out of resource IDS_SHOW
        /// </summary>
        public static string IDS_SHOW => StringLoader.LoadString(@"IDS_SHOW");

        /// <summary>
        /// Gets string out of resource IDS_SORT_ITEMS
        /// </summary>
        public static string IDS_SORT_ITEMS => StringLoader.LoadString(@"IDS_SORT_ITEMS");

        /// <summary>
        /// Gets string out of resource IDS_TAGS_ALTERNATIVE
        /// </summary>
        public static string IDS_TAGS_ALTERNATIVE => StringLoader.LoadString(@"IDS_TAGS_ALTERNATIVE");

        /// <summary>
        /// Gets string out of resource IDS_TITLES
        /// </summary>
        public static string IDS_TITLES => StringLoader.LoadString(@"IDS_TITLES");

        /// <summary>
        /// Gets string out of resource IDS_TRANSCODING
        /// </summary>
        public static string IDS_TRANSCODING => StringLoader.LoadString(@"IDS_TRANSCODING");

        /// <summary>
        /// Gets string out of resource IDS_UNKNOWN_ALBUM
        /// </summary>
        public static string IDS_UNKNOWN_ALBUM => StringLoader.LoadString(@"IDS_UNKNOWN_ALBUM");

        /// <summary>
        /// Gets string out of resource IDS_UNKNOWN_ARTIST
        /// </summary>
        public static string IDS_UNKNOWN_ARTIST => StringLoader.LoadString(@"IDS_UNKNOWN_ARTIST");

        /// <summary>
        /// Gets string out of resource IDS_UNKNOWN_YEAR
        /// </summary>
        public static string IDS_UNKNOWN_YEAR => StringLoader.LoadString(@"IDS_UNKNOWN_YEAR");

        /// <summary>
        /// Gets string out of resource IDS_UPLOAD
        /// </summary>
        public static string IDS_UPLOAD => StringLoader.LoadString(@"IDS_UPLOAD");

        /// <summary>
        /// Gets string out of resource IDS_UPLOAD_FINISHED
        /// </summary>
        public static string IDS_UPLOAD_FINISHED => StringLoader.LoadString(@"IDS_UPLOAD_FINISHED");

        /// <summary>
        /// Gets string out of resource IDS_VARIOUS
        /// </summary>
        public static string IDS_VARIOUS => StringLoader.LoadString(@"IDS_VARIOUS");
    }
}
