namespace Elnolin.Resources {
    using Elnolin.Sdk.Resources;
    
    internal static partial class Strings {
        public static string IDS_ERROR_CAN_NOT_EDIT_UNC {
            get {
                return StringLoader.LoadString("IDS_ERROR_CAN_NOT_EDIT_UNC");
            }
        }
        public static string IDS_BROWSE_ELLIPSIS {
            get {
                return StringLoader.LoadString("IDS_BROWSE_ELLIPSIS");
            }
        }
        public static string IDS_NOT_ENOUGH_RESOURCES {
            get {
                return StringLoader.LoadString("IDS_NOT_ENOUGH_RESOURCES");
            }
        }
        public static string IDS_NOT_ENOUGH_RESOURCES2 {
            get {
                return StringLoader.LoadString("IDS_NOT_ENOUGH_RESOURCES2");
            }
        }
        public static string IDS_FILE {
            get {
                return StringLoader.LoadString("IDS_FILE");
            }
        }
        public static string IDS_EDIT_PHOTO {
            get {
                return StringLoader.LoadString("IDS_EDIT_PHOTO");
            }
        }
        public static string IDS_PLAY_PHOTO {
            get {
                return StringLoader.LoadString("IDS_PLAY_PHOTO");
            }
        }
        public static string IDS_PLAY_PHOTOS {
            get {
                return StringLoader.LoadString("IDS_PLAY_PHOTOS");
            }
        }
        public static string IDS_PLAY_VIDEO {
            get {
                return StringLoader.LoadString("IDS_PLAY_VIDEO");
            }
        }
        public static string IDS_PLAY_VIDEOS {
            get {
                return StringLoader.LoadString("IDS_PLAY_VIDEOS");
            }
        }
        public static string IDS_PLAY_ALBUM {
            get {
                return StringLoader.LoadString("IDS_PLAY_ALBUM");
            }
        }
        public static string IDS_PLAY_ALBUMS {
            get {
                return StringLoader.LoadString("IDS_PLAY_ALBUMS");
            }
        }
        public static string IDS_PLAY_MOVIE {
            get {
                return StringLoader.LoadString("IDS_PLAY_MOVIE");
            }
        }
        public static string IDS_PLAY_MOVIES {
            get {
                return StringLoader.LoadString("IDS_PLAY_MOVIES");
            }
        }
        public static string IDS_PLAY_TVSHOW {
            get {
                return StringLoader.LoadString("IDS_PLAY_TVSHOW");
            }
        }
        public static string IDS_PLAY_TVSHOWS {
            get {
                return StringLoader.LoadString("IDS_PLAY_TVSHOWS");
            }
        }
        public static string IDS_RENAME_FILE_S {
            get {
                return StringLoader.LoadString("IDS_RENAME_FILE_S");
            }
        }
        public static string IDS_INSUFFICIENT_VIDEO_MEM {
            get {
                return StringLoader.LoadString("IDS_INSUFFICIENT_VIDEO_MEM");
            }
        }
        public static string IDS_IMPORT_MEDIA {
            get {
                return StringLoader.LoadString("IDS_IMPORT_MEDIA");
            }
        }
        public static string IDS_IMPORTING_MEDIA {
            get {
                return StringLoader.LoadString("IDS_IMPORTING_MEDIA");
            }
        }
        public static string IDS_PUBLISH {
            get {
                return StringLoader.LoadString("IDS_PUBLISH");
            }
        }
        public static string IDS_EXPORT_TO_FILE {
            get {
                return StringLoader.LoadString("IDS_EXPORT_TO_FILE");
            }
        }
        public static string IDS_UPLOAD_TO_COMMUNITY {
            get {
                return StringLoader.LoadString("IDS_UPLOAD_TO_COMMUNITY");
            }
        }
        public static string IDS_ON_SOCIAL_NETWORKS {
            get {
                return StringLoader.LoadString("IDS_ON_SOCIAL_NETWORKS");
            }
        }
        public static string IDS_UPLOAD_TO_COMMUNITY_DESCRIPTION {
            get {
                return StringLoader.LoadString("IDS_UPLOAD_TO_COMMUNITY_DESCRIPTION");
            }
        }
        public static string IDS_UPLOAD_TO_COMMUNITY_ERROR_COMMUNITYSERVERNOTRESPONDING {
            get {
                return StringLoader.LoadString("IDS_UPLOAD_TO_COMMUNITY_ERROR_COMMUNITYSERVERNOTRESPONDING");
            }
        }
        public static string IDS_UPLOAD_ERROR_USER_ABORT {
            get {
                return StringLoader.LoadString("IDS_UPLOAD_ERROR_USER_ABORT");
            }
        }
        public static string IDS_MEDIA_TYPE_CD {
            get {
                return StringLoader.LoadString("IDS_MEDIA_TYPE_CD");
            }
        }
        public static string IDS_MEDIA_TYPE_DVD {
            get {
                return StringLoader.LoadString("IDS_MEDIA_TYPE_DVD");
            }
        }
        public static string IDS_MEDIA_TYPE_BD {
            get {
                return StringLoader.LoadString("IDS_MEDIA_TYPE_BD");
            }
        }
        public static string IDS_NO_INFORMATION_AVAILABLE {
            get {
                return StringLoader.LoadString("IDS_NO_INFORMATION_AVAILABLE");
            }
        }
        public static string IDS_INSERT_DISC {
            get {
                return StringLoader.LoadString("IDS_INSERT_DISC");
            }
        }
        public static string IDS_UNKNOWN_DISC {
            get {
                return StringLoader.LoadString("IDS_UNKNOWN_DISC");
            }
        }
        public static string IDS_DRIVE_NOT_ACCESSIBLE {
            get {
                return StringLoader.LoadString("IDS_DRIVE_NOT_ACCESSIBLE");
            }
        }
        public static string IDS_CHECKING_DRIVE {
            get {
                return StringLoader.LoadString("IDS_CHECKING_DRIVE");
            }
        }
        public static string IDS_MY_DISC {
            get {
                return StringLoader.LoadString("IDS_MY_DISC");
            }
        }
        public static string IDS_HELP_PRODUCT_MANUALS {
            get {
                return StringLoader.LoadString("IDS_HELP_PRODUCT_MANUALS");
            }
        }
        public static string IDS_HELP_ONLINE_TUTORIALS {
            get {
                return StringLoader.LoadString("IDS_HELP_ONLINE_TUTORIALS");
            }
        }
        public static string IDS_HELP_ELLEMEX_ON_THE_WEB {
            get {
                return StringLoader.LoadString("IDS_HELP_ELLEMEX_ON_THE_WEB");
            }
        }
        public static string IDS_HELP_ELLEMEX_PHOTO_PRODUCTS {
            get {
                return StringLoader.LoadString("IDS_HELP_ELLEMEX_PHOTO_PRODUCTS");
            }
        }
        public static string IDS_HELP_ADD_SERIAL_NUMBER {
            get {
                return StringLoader.LoadString("IDS_HELP_ADD_SERIAL_NUMBER");
            }
        }
        public static string IDS_HELP_DOWNLOAD_MANUAL {
            get {
                return StringLoader.LoadString("IDS_HELP_DOWNLOAD_MANUAL");
            }
        }
        public static string IDS_SHOW_DETAILS {
            get {
                return StringLoader.LoadString("IDS_SHOW_DETAILS");
            }
        }
        public static string IDS_FILES_SUCCESSFULLY_UPLOADED {
            get {
                return StringLoader.LoadString("IDS_FILES_SUCCESSFULLY_UPLOADED");
            }
        }
        public static string IDS_FILES_NOT_UPLOADED {
            get {
                return StringLoader.LoadString("IDS_FILES_NOT_UPLOADED");
            }
        }
        public static string IDS_WARN_HARDWARE_ACCEL_MAIN {
            get {
                return StringLoader.LoadString("IDS_WARN_HARDWARE_ACCEL_MAIN");
            }
        }
        public static string IDS_WARN_HARDWARE_ACCEL_FOOTER {
            get {
                return StringLoader.LoadString("IDS_WARN_HARDWARE_ACCEL_FOOTER");
            }
        }
        public static string IDS_INVALID {
            get {
                return StringLoader.LoadString("IDS_INVALID");
            }
        }
        public static string IDS_IOERROR_WRITE_READONLY {
            get {
                return StringLoader.LoadString("IDS_IOERROR_WRITE_READONLY");
            }
        }
        public static string IDS_IOERROR_MULTI_FILES_WRITE_READONLY {
            get {
                return StringLoader.LoadString("IDS_IOERROR_MULTI_FILES_WRITE_READONLY");
            }
        }
        public static string IDS_IOERROR_WRITE_ACCESS {
            get {
                return StringLoader.LoadString("IDS_IOERROR_WRITE_ACCESS");
            }
        }
        public static string IDS_IOERROR_WRITE_GENERAL {
            get {
                return StringLoader.LoadString("IDS_IOERROR_WRITE_GENERAL");
            }
        }
        public static string IDS_IOERROR_WRITE_WITH_ERROR_COUNT {
            get {
                return StringLoader.LoadString("IDS_IOERROR_WRITE_WITH_ERROR_COUNT");
            }
        }
        public static string IDS_IOERROR_READ_OFFLINE {
            get {
                return StringLoader.LoadString("IDS_IOERROR_READ_OFFLINE");
            }
        }
        public static string IDS_IOERROR_READ_FILENOTFOUND {
            get {
                return StringLoader.LoadString("IDS_IOERROR_READ_FILENOTFOUND");
            }
        }
        public static string IDS_IOERROR_READ_FILEDAMAGED {
            get {
                return StringLoader.LoadString("IDS_IOERROR_READ_FILEDAMAGED");
            }
        }
        public static string IDS_IOERROR_READ_FILELOCKED {
            get {
                return StringLoader.LoadString("IDS_IOERROR_READ_FILELOCKED");
            }
        }
        public static string IDS_IOERROR_READ_FILE_CORRUPT {
            get {
                return StringLoader.LoadString("IDS_IOERROR_READ_FILE_CORRUPT");
            }
        }
        public static string IDS_IOERROR_READ_FILE_CORRUPT_OR_PROTECTED {
            get {
                return StringLoader.LoadString("IDS_IOERROR_READ_FILE_CORRUPT_OR_PROTECTED");
            }
        }
        public static string IDS_IOERROR_READ_NOTAUTHORIZED {
            get {
                return StringLoader.LoadString("IDS_IOERROR_READ_NOTAUTHORIZED");
            }
        }
        public static string IDS_IOERROR_RECOVER_REMOVEDRIVE {
            get {
                return StringLoader.LoadString("IDS_IOERROR_RECOVER_REMOVEDRIVE");
            }
        }
        public static string IDS_IOERROR_RECOVER_REMOVEFILE {
            get {
                return StringLoader.LoadString("IDS_IOERROR_RECOVER_REMOVEFILE");
            }
        }
        public static string IDS_IOERROR_RECOVER_REMOVEFILEFROMDEVICE {
            get {
                return StringLoader.LoadString("IDS_IOERROR_RECOVER_REMOVEFILEFROMDEVICE");
            }
        }
        public static string IDS_IOERROR_ACTION_REMOVEDRIVE {
            get {
                return StringLoader.LoadString("IDS_IOERROR_ACTION_REMOVEDRIVE");
            }
        }
        public static string IDS_IOERROR_SYSTEM_DISK_FULL {
            get {
                return StringLoader.LoadString("IDS_IOERROR_SYSTEM_DISK_FULL");
            }
        }
        public static string IDS_IOERROR_FAIL_CREATE_DIRECTORY {
            get {
                return StringLoader.LoadString("IDS_IOERROR_FAIL_CREATE_DIRECTORY");
            }
        }
        public static string IDS_IOERROR_DEVICE_WRITE {
            get {
                return StringLoader.LoadString("IDS_IOERROR_DEVICE_WRITE");
            }
        }
        public static string IDS_HEADER_VIEW_BUTTON_OPTIONS {
            get {
                return StringLoader.LoadString("IDS_HEADER_VIEW_BUTTON_OPTIONS");
            }
        }
        public static string IDS_HEADER_VIEW_BUTTON_HELP {
            get {
                return StringLoader.LoadString("IDS_HEADER_VIEW_BUTTON_HELP");
            }
        }
        public static string IDS_HEADER_VIEW_BUTTON_HELP_ABOUT {
            get {
                return StringLoader.LoadString("IDS_HEADER_VIEW_BUTTON_HELP_ABOUT");
            }
        }
        public static string IDS_HEADER_VIEW_BUTTON_HELP_VIDEOTRAINING {
            get {
                return StringLoader.LoadString("IDS_HEADER_VIEW_BUTTON_HELP_VIDEOTRAINING");
            }
        }
        public static string IDS_HEADER_VIEW_BUTTON_BACK {
            get {
                return StringLoader.LoadString("IDS_HEADER_VIEW_BUTTON_BACK");
            }
        }
        public static string IDS_SIDEBAR_NAME {
            get {
                return StringLoader.LoadString("IDS_SIDEBAR_NAME");
            }
        }
        public static string IDS_LIBRARY {
            get {
                return StringLoader.LoadString("IDS_LIBRARY");
            }
        }
        public static string IDS_PHOTOS_AND_VIDEOS {
            get {
                return StringLoader.LoadString("IDS_PHOTOS_AND_VIDEOS");
            }
        }
        public static string IDS_ALL_PHOTOS_AND_VIDEOS {
            get {
                return StringLoader.LoadString("IDS_ALL_PHOTOS_AND_VIDEOS");
            }
        }
        public static string IDS_ALL_PHOTOS {
            get {
                return StringLoader.LoadString("IDS_ALL_PHOTOS");
            }
        }
        public static string IDS_ALL_VIDEOS {
            get {
                return StringLoader.LoadString("IDS_ALL_VIDEOS");
            }
        }
        public static string IDS_ALL_MOVIES {
            get {
                return StringLoader.LoadString("IDS_ALL_MOVIES");
            }
        }
        public static string IDS_ALL_TV_SHOWS {
            get {
                return StringLoader.LoadString("IDS_ALL_TV_SHOWS");
            }
        }
        public static string IDS_PHOTOS {
            get {
                return StringLoader.LoadString("IDS_PHOTOS");
            }
        }
        public static string IDS_MUSIC {
            get {
                return StringLoader.LoadString("IDS_MUSIC");
            }
        }
        public static string IDS_ALL_MUSIC {
            get {
                return StringLoader.LoadString("IDS_ALL_MUSIC");
            }
        }
        public static string IDS_PLAYLISTS {
            get {
                return StringLoader.LoadString("IDS_PLAYLISTS");
            }
        }
        public static string IDS_SLIDESHOWS {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOWS");
            }
        }
        public static string IDS_MY_SLIDESHOWS {
            get {
                return StringLoader.LoadString("IDS_MY_SLIDESHOWS");
            }
        }
        public static string IDS_ALL_SLIDESHOWS {
            get {
                return StringLoader.LoadString("IDS_ALL_SLIDESHOWS");
            }
        }
        public static string IDS_SLIDESHOW {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW");
            }
        }
        public static string IDS_PICTURES {
            get {
                return StringLoader.LoadString("IDS_PICTURES");
            }
        }
        public static string IDS_VIDEOS {
            get {
                return StringLoader.LoadString("IDS_VIDEOS");
            }
        }
        public static string IDS_TIMELINE {
            get {
                return StringLoader.LoadString("IDS_TIMELINE");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_MUSIC {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_MUSIC");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_PICTURES {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_PICTURES");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_VIDEOS {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_VIDEOS");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_DEVICES {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_DEVICES");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_IMAGEEDIT {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_IMAGEEDIT");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_PLAYBACK {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_PLAYBACK");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_SLIDESHOWS {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_SLIDESHOWS");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_PUBLISH {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_PUBLISH");
            }
        }
        public static string IDS_EDIT_VIEW_TITLE_SLIDESHOW {
            get {
                return StringLoader.LoadString("IDS_EDIT_VIEW_TITLE_SLIDESHOW");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_VIEWIMAGE {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_VIEWIMAGE");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_CD {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_CD");
            }
        }
        public static string IDS_MAIN_VIEW_TITLE_DATABURNING {
            get {
                return StringLoader.LoadString("IDS_MAIN_VIEW_TITLE_DATABURNING");
            }
        }
        public static string IDS_SLIDESHOW_EMPTY_STORYBOARD_HINT {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_EMPTY_STORYBOARD_HINT");
            }
        }
        public static string IDS_SLIDESHOW_THEMESPANEL_TITLE {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_THEMESPANEL_TITLE");
            }
        }
        public static string IDS_SLIDESHOW_THEMES {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_THEMES");
            }
        }
        public static string IDS_SLIDESHOW_MUSIC_AND_DURATION {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_MUSIC_AND_DURATION");
            }
        }
        public static string IDS_SLIDESHOW_MUSIC {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_MUSIC");
            }
        }
        public static string IDS_SLIDESHOW_CURRENT_THEME {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_CURRENT_THEME");
            }
        }
        public static string IDS_SLIDESHOW_ADD_PHOTOS_AND_VIDEOS {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_ADD_PHOTOS_AND_VIDEOS");
            }
        }
        public static string IDS_SLIDESHOW_ADD_OWN_MUSIC {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_ADD_OWN_MUSIC");
            }
        }
        public static string IDS_SLIDESHOW_CHANGE_INTRO_DESIGN {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_CHANGE_INTRO_DESIGN");
            }
        }
        public static string IDS_SLIDESHOW_CHANGE_OUTRO_DESIGN {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_CHANGE_OUTRO_DESIGN");
            }
        }
        public static string IDS_SLIDESHOW_CHANGE_TITLE {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_CHANGE_TITLE");
            }
        }
        public static string IDS_SLIDESHOW_REVERSE_ORDER {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_REVERSE_ORDER");
            }
        }
        public static string IDS_SLIDESHOW_THEMESPANEL_NO_THEMES_AVAILABLE {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_THEMESPANEL_NO_THEMES_AVAILABLE");
            }
        }
        public static string IDS_SLIDESHOW_THEME_NAME_FORMAT {
            get {
                return StringLoader.LoadString("IDS_SLIDESHOW_THEME_NAME_FORMAT");
            }
        }
        public static string IDS_MEDIAITEM_FILTERBY {
            get {
                return StringLoader.LoadString("IDS_MEDIAITEM_FILTERBY");
            }
        }
        public static string IDS_MEDIAITEM_FILTERBY_TOOLTIP {
            get {
                return StringLoader.LoadString("IDS_MEDIAITEM_FILTERBY_TOOLTIP");
            }
        }
        public static string IDS_MEDIAITEM_STACKVIEW {
            get {
                return StringLoader.LoadString("IDS_MEDIAITEM_STACKVIEW");
            }
        }
        public static string IDS_MEDIAITEM_BACKTOSTACKVIEW {
            get {
                return StringLoader.LoadString("IDS_MEDIAITEM_BACKTOSTACKVIEW");
            }
        }
        public static string IDS_MEDIAITEM_SEARCHFIELD {
            get {
                return StringLoader.LoadString("IDS_MEDIAITEM_SEARCHFIELD");
            }
        }
        public static string IDS_EMPTY_PLAYLIST {
            get {
                return StringLoader.LoadString("IDS_EMPTY_PLAYLIST");
            }
        }
        public static string IDS_YEAR {
            get {
                return StringLoader.LoadString("IDS_YEAR");
            }
        }
        public static string IDS_TRACKNUMBER {
            get {
                return StringLoader.LoadString("IDS_TRACKNUMBER");
            }
        }
        public static string IDS_IMAGEEDIT_ROTATECROP_LANDSCAPE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_ROTATECROP_LANDSCAPE");
            }
        }
        public static string IDS_IMAGEEDIT_ROTATECROP_PORTRAIT {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_ROTATECROP_PORTRAIT");
            }
        }
        public static string IDS_IMAGEEDIT_ROTATELEFT {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_ROTATELEFT");
            }
        }
        public static string IDS_IMAGEEDIT_ROTATERIGHT {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_ROTATERIGHT");
            }
        }
        public static string IDS_IMAGEEDIT_SEPIA {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_SEPIA");
            }
        }
        public static string IDS_IMAGEEDIT_GRAYSCALE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_GRAYSCALE");
            }
        }
        public static string IDS_IMAGEEDIT_ADJUSTIMAGE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_ADJUSTIMAGE");
            }
        }
        public static string IDS_IMAGEEDIT_SHARPEN {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_SHARPEN");
            }
        }
        public static string IDS_IMAGEEDIT_BLUR {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_BLUR");
            }
        }
        public static string IDS_IMAGEEDIT_CROP {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_CROP");
            }
        }
        public static string IDS_IMAGEEDIT_REDEYE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_REDEYE");
            }
        }
        public static string IDS_IMAGEEDIT_REDEYE_AUTO {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_REDEYE_AUTO");
            }
        }
        public static string IDS_IMAGEEDIT_AUTOEXPOSURE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_AUTOEXPOSURE");
            }
        }
        public static string IDS_IMAGEEDIT_AUTOCOLOR {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_AUTOCOLOR");
            }
        }
        public static string IDS_IMAGEEDIT_AUTOENHANCE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_AUTOENHANCE");
            }
        }
        public static string IDS_IMAGEEDIT_GLOW {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_GLOW");
            }
        }
        public static string IDS_IMAGEEDIT_ANTIQUE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_ANTIQUE");
            }
        }
        public static string IDS_IMAGEEDIT_VIGNETTE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_VIGNETTE");
            }
        }
        public static string IDS_IMAGEEDIT_RESIZE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_RESIZE");
            }
        }
        public static string IDS_IMAGEEDIT_FITTOSCREEN {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_FITTOSCREEN");
            }
        }
        public static string IDS_IMAGEEDIT_FIT_1_1 {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_FIT_1_1");
            }
        }
        public static string IDS_IMAGEEDIT_PREVIEW {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_PREVIEW");
            }
        }
        public static string IDS_IMAGEEDIT_PHOTOSTRIPE {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_PHOTOSTRIPE");
            }
        }
        public static string IDS_IMAGEEDIT_FRAMES {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_FRAMES");
            }
        }
        public static string IDS_IMAGEEDIT_FULLSCREEN {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_FULLSCREEN");
            }
        }
        public static string IDS_IMAGEEDIT_UNDO_ALL {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_UNDO_ALL");
            }
        }
        public static string IDS_IMAGEEDIT_UNDO_STEP_X {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_UNDO_STEP_X");
            }
        }
        public static string IDS_IMAGEEDIT_REDO_STEP_X {
            get {
                return StringLoader.LoadString("IDS_IMAGEEDIT_REDO_STEP_X");
            }
        }
    }
}
