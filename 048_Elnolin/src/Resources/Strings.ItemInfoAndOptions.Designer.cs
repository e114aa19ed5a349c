namespace Elnolin.Resources {
    using Elnolin.Sdk.Resources;
    
    
    internal static partial class Strings {
        
        public static string IDS_TOOLTIP_FULLSCREEN_SET_FAVORITE {
            get {
                return StringLoader.LoadString("IDS_TOOLTIP_FULLSCREEN_SET_FAVORITE");
            }
        }
        
        public static string IDS_TOOLTIP_FULLSCREEN_UNSET_FAVORITE {
            get {
                return StringLoader.LoadString("IDS_TOOLTIP_FULLSCREEN_UNSET_FAVORITE");
            }
        }
        
        public static string IDS_TOOLTIP_ALL_GOTO_PREVIOUS_VIEW {
            get {
                return StringLoader.LoadString("IDS_TOOLTIP_ALL_GOTO_PREVIOUS_VIEW");
            }
        }
        
        public static string IDS_TOOLTIP_ALL_GOTO_BACKGROUND_AUDIO {
            get {
                return StringLoader.LoadString("IDS_TOOLTIP_ALL_GOTO_BACKGROUND_AUDIO");
            }
        }
        
        public static string IDS_GENERIC_PLAYLIST_PREFIX {
            get {
                return StringLoader.LoadString("IDS_GENERIC_PLAYLIST_PREFIX");
            }
        }
        
        public static string IDS_QUICKPLAYLIST_NAME {
            get {
                return StringLoader.LoadString("IDS_QUICKPLAYLIST_NAME");
            }
        }
        
        public static string IDS_ITEM_INFO {
            get {
                return StringLoader.LoadString("IDS_ITEM_INFO");
            }
        }
        
        public static string IDS_FILE_NAME {
            get {
                return StringLoader.LoadString("IDS_FILE_NAME");
            }
        }
        
        public static string IDS_FILE_TITLE {
            get {
                return StringLoader.LoadString("IDS_FILE_TITLE");
            }
        }
        
        public static string IDS_FILE_TYPE {
            get {
                return StringLoader.LoadString("IDS_FILE_TYPE");
            }
        }
        
        public static string IDS_RESOLUTION {
            get {
                return StringLoader.LoadString("IDS_RESOLUTION");
            }
        }
        
        public static string IDS_FILE_SIZE {
            get {
                return StringLoader.LoadString("IDS_FILE_SIZE");
            }
        }
        
        public static string IDS_FILE_CREATION_TIME {
            get {
                return StringLoader.LoadString("IDS_FILE_CREATION_TIME");
            }
        }
        
        public static string IDS_MODIFICATION_DATE {
            get {
                return StringLoader.LoadString("IDS_MODIFICATION_DATE");
            }
        }
        
        public static string IDS_PROJECTS_CREATION_DATE {
            get {
                return StringLoader.LoadString("IDS_PROJECTS_CREATION_DATE");
            }
        }
        
        public static string IDS_PROJECTS_MODIFICATION_DATE {
            get {
                return StringLoader.LoadString("IDS_PROJECTS_MODIFICATION_DATE");
            }
        }
        
        public static string IDS_CAMERA_MODEL {
            get {
                return StringLoader.LoadString("IDS_CAMERA_MODEL");
            }
        }
        
        public static string IDS_DURATION {
            get {
                return StringLoader.LoadString("IDS_DURATION");
            }
        }
        
        public static string IDS_LENGTH {
            get {
                return StringLoader.LoadString("IDS_LENGTH");
            }
        }
        
        public static string IDS_TOTAL_DURATION {
            get {
                return StringLoader.LoadString("IDS_TOTAL_DURATION");
            }
        }
        
        public static string IDS_STATUS {
            get {
                return StringLoader.LoadString("IDS_STATUS");
            }
        }
        
        public static string IDS_STORAGE_LOCATION {
            get {
                return StringLoader.LoadString("IDS_STORAGE_LOCATION");
            }
        }
        
        public static string IDS_TAKEN_DATE {
            get {
                return StringLoader.LoadString("IDS_TAKEN_DATE");
            }
        }
        
        public static string IDS_MODIFIED_DATE {
            get {
                return StringLoader.LoadString("IDS_MODIFIED_DATE");
            }
        }
        
        public static string IDS_CREATED_DATE {
            get {
                return StringLoader.LoadString("IDS_CREATED_DATE");
            }
        }
        
        public static string IDS_RATING {
            get {
                return StringLoader.LoadString("IDS_RATING");
            }
        }
        
        public static string IDS_EXPOSURE_TIME {
            get {
                return StringLoader.LoadString("IDS_EXPOSURE_TIME");
            }
        }
        
        public static string IDS_EXPOSURE_TIME_FORMATTER {
            get {
                return StringLoader.LoadString("IDS_EXPOSURE_TIME_FORMATTER");
            }
        }
        
        public static string IDS_APERTURE {
            get {
                return StringLoader.LoadString("IDS_APERTURE");
            }
        }
        
        public static string IDS_F_STOP {
            get {
                return StringLoader.LoadString("IDS_F_STOP");
            }
        }
        
        public static string IDS_F_STOP_FORMATTER {
            get {
                return StringLoader.LoadString("IDS_F_STOP_FORMATTER");
            }
        }
        
        public static string IDS_ISO_SENSITIVITY {
            get {
                return StringLoader.LoadString("IDS_ISO_SENSITIVITY");
            }
        }
        
        public static string IDS_ASPECT_RATIO {
            get {
                return StringLoader.LoadString("IDS_ASPECT_RATIO");
            }
        }
        
        public static string IDS_BITRATE {
            get {
                return StringLoader.LoadString("IDS_BITRATE");
            }
        }
        
        public static string IDS_FRAMERATE {
            get {
                return StringLoader.LoadString("IDS_FRAMERATE");
            }
        }
        
        public static string IDS_FRAMERATE_FORMAT {
            get {
                return StringLoader.LoadString("IDS_FRAMERATE_FORMAT");
            }
        }
        
        public static string IDS_AUDIO_BITRATE {
            get {
                return StringLoader.LoadString("IDS_AUDIO_BITRATE");
            }
        }
        
        public static string IDS_AUDIO_CHANNEL {
            get {
                return StringLoader.LoadString("IDS_AUDIO_CHANNEL");
            }
        }
        
        public static string IDS_AUDIO_CHANNEL_FORMATTER {
            get {
                return StringLoader.LoadString("IDS_AUDIO_CHANNEL_FORMATTER");
            }
        }
        
        public static string IDS_TOTAL_SIZE {
            get {
                return StringLoader.LoadString("IDS_TOTAL_SIZE");
            }
        }
        
        public static string IDS_AVERAGE_RATING {
            get {
                return StringLoader.LoadString("IDS_AVERAGE_RATING");
            }
        }
        
        public static string IDS_SAMPLING_FREQUENCY {
            get {
                return StringLoader.LoadString("IDS_SAMPLING_FREQUENCY");
            }
        }
        
        public static string IDS_CHANNELS {
            get {
                return StringLoader.LoadString("IDS_CHANNELS");
            }
        }
        
        public static string IDS_CHANNELS_MONO {
            get {
                return StringLoader.LoadString("IDS_CHANNELS_MONO");
            }
        }
        
        public static string IDS_CHANNELS_STEREO {
            get {
                return StringLoader.LoadString("IDS_CHANNELS_STEREO");
            }
        }
        
        public static string IDS_PHOTO_VIDEO_SELECTED {
            get {
                return StringLoader.LoadString("IDS_PHOTO_VIDEO_SELECTED");
            }
        }
        
        public static string IDS_PHOTO_VIDEOS_SELECTED {
            get {
                return StringLoader.LoadString("IDS_PHOTO_VIDEOS_SELECTED");
            }
        }
        
        public static string IDS_PHOTOS_VIDEO_SELECTED {
            get {
                return StringLoader.LoadString("IDS_PHOTOS_VIDEO_SELECTED");
            }
        }
        
        public static string IDS_PHOTOS_VIDEOS_SELECTED {
            get {
                return StringLoader.LoadString("IDS_PHOTOS_VIDEOS_SELECTED");
            }
        }
        
        public static string IDS_PHOTO_SELECTED {
            get {
                return StringLoader.LoadString("IDS_PHOTO_SELECTED");
            }
        }
        
        public static string IDS_PHOTOS_SELECTED {
            get {
                return StringLoader.LoadString("IDS_PHOTOS_SELECTED");
            }
        }
        
        public static string IDS_VIDEO_SELECTED {
            get {
                return StringLoader.LoadString("IDS_VIDEO_SELECTED");
            }
        }
        
        public static string IDS_VIDEOS_SELECTED {
            get {
                return StringLoader.LoadString("IDS_VIDEOS_SELECTED");
            }
        }
        
        public static string IDS_SONG_SELECTED {
            get {
                return StringLoader.LoadString("IDS_SONG_SELECTED");
            }
        }
        
        public static string IDS_SONGS_SELECTED {
            get {
                return StringLoader.LoadString("IDS_SONGS_SELECTED");
            }
        }
        
        public static string IDS_CREATE_SLIDESHOW {
            get {
                return StringLoader.LoadString("IDS_CREATE_SLIDESHOW");
            }
        }
        
        public static string IDS_AUTO_ENHANCE {
            get {
                return StringLoader.LoadString("IDS_AUTO_ENHANCE");
            }
        }
        
        public static string IDS_NEW_SLIDESHOW {
            get {
                return StringLoader.LoadString("IDS_NEW_SLIDESHOW");
            }
        }
        
        public static string IDS_BALLOON_ADDFILESTOLIB {
            get {
                return StringLoader.LoadString("IDS_BALLOON_ADDFILESTOLIB");
            }
        }
        
        public static string IDS_BALLOON_BACKGROUND_AUDIO {
            get {
                return StringLoader.LoadString("IDS_BALLOON_BACKGROUND_AUDIO");
            }
        }
        
        public static string IDS_OPTIONDLG_IMAGE_TAB_HEADER {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMAGE_TAB_HEADER");
            }
        }
        
        public static string IDS_OPTIONDLG_SLIDE_INSTANT_PLAYBACK {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_SLIDE_INSTANT_PLAYBACK");
            }
        }
        
        public static string IDS_OPTIONDLG_SLIDE_BACKGROUND_MUSIC {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_SLIDE_BACKGROUND_MUSIC");
            }
        }
        
        public static string IDS_OPTIONDLG_SLIDE_PAN_AND_ZOOM {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_SLIDE_PAN_AND_ZOOM");
            }
        }
        
        public static string IDS_OPTIONDLG_SLIDE_DURATION {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_SLIDE_DURATION");
            }
        }
        
        public static string IDS_OPTIONDLG_SLIDE_PLAYBACK_QUALITY {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_SLIDE_PLAYBACK_QUALITY");
            }
        }
        
        public static string IDS_OPTIONDLG_SLIDE_PLAYBACK_QUALITY_AUTOMATIC {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_SLIDE_PLAYBACK_QUALITY_AUTOMATIC");
            }
        }
        
        public static string IDS_OPTIONDLG_SLIDE_PLAYBACK_QUALITY_HD_READY {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_SLIDE_PLAYBACK_QUALITY_HD_READY");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_TAB_HEADER {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_TAB_HEADER");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_TAB_HEADER_IMPORTING {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_TAB_HEADER_IMPORTING");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_AUTOMATICALLY_SELECTED {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_AUTOMATICALLY_SELECTED");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_MUSIC {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_MUSIC");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_MYVIDEO {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_MYVIDEO");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_MOVIE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_MOVIE");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_TVSHOW {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_TVSHOW");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_IMAGE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_IMAGE");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_IMAGE_AND_VIDEO {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_IMAGE_AND_VIDEO");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_BROWSE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_BROWSE");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_FOLDER_DESCRIPTION {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_FOLDER_DESCRIPTION");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_DEVICE_NAME_AND_DATE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_DEVICE_NAME_AND_DATE");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_DEVICE_NAME {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_DEVICE_NAME");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_DATE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_DATE");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_DEFAULT {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_DEFAULT");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_CUSTOM {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_CUSTOM");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_AUTOMATICALLY {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_AUTOMATICALLY");
            }
        }
        
        public static string IDS_OPTIONDLG_IMPORT_INDEX_AUTOMATICALLY {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_IMPORT_INDEX_AUTOMATICALLY");
            }
        }
        
        public static string IDS_OPTIONDLG_AUDIO_TAB_HEADER {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_AUDIO_TAB_HEADER");
            }
        }
        
        public static string IDS_OPTIONDLG_AUDIO_PLAYBACK {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_AUDIO_PLAYBACK");
            }
        }
        
        public static string IDS_OPTIONDLG_AUDIO_AC3_SETTINGS_HEADER {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_AUDIO_AC3_SETTINGS_HEADER");
            }
        }
        
        public static string IDS_OPTIONDLG_DYNAMIC_RANGE_CONTROL {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_DYNAMIC_RANGE_CONTROL");
            }
        }
        
        public static string IDS_OPTIONDLG_COMPRESSION_LEVEL {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_COMPRESSION_LEVEL");
            }
        }
        
        public static string IDS_OPTIONDLG_AUDIO_OUTPUT {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_AUDIO_OUTPUT");
            }
        }
        
        public static string IDS_AUDIO_OUTPUT_MODE_USE_WINDOWS_AUDIO_SETTINGS {
            get {
                return StringLoader.LoadString("IDS_AUDIO_OUTPUT_MODE_USE_WINDOWS_AUDIO_SETTINGS");
            }
        }
        
        public static string IDS_AUDIO_OUTPUT_MODE_STEREO {
            get {
                return StringLoader.LoadString("IDS_AUDIO_OUTPUT_MODE_STEREO");
            }
        }
        
        public static string IDS_AUDIO_OUTPUT_MODE_SURROUND_51 {
            get {
                return StringLoader.LoadString("IDS_AUDIO_OUTPUT_MODE_SURROUND_51");
            }
        }
        
        public static string IDS_AUDIO_OUTPUT_MODE_SURROUND_71 {
            get {
                return StringLoader.LoadString("IDS_AUDIO_OUTPUT_MODE_SURROUND_71");
            }
        }
        
        public static string IDS_AUDIO_OUTPUT_MODE_SPDIF {
            get {
                return StringLoader.LoadString("IDS_AUDIO_OUTPUT_MODE_SPDIF");
            }
        }
        
        public static string IDS_AUDIO_OUTPUT_MODE_HDMI {
            get {
                return StringLoader.LoadString("IDS_AUDIO_OUTPUT_MODE_HDMI");
            }
        }
        
        public static string IDS_AUDIO_OUTPUT_MODE_SPDIF_HDMI {
            get {
                return StringLoader.LoadString("IDS_AUDIO_OUTPUT_MODE_SPDIF_HDMI");
            }
        }
        
        public static string IDS_OPTIONDLG_DISABLE_AUDIO_POST_PROCESSING {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_DISABLE_AUDIO_POST_PROCESSING");
            }
        }
        
        public static string IDS_OPTIONDLG_RESTART_WARNING {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_RESTART_WARNING");
            }
        }
        
        public static string IDS_OPTIONDLG_RESTART_PLAYBACK {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_RESTART_PLAYBACK");
            }
        }
        
        public static string IDS_OPTIONDLG_MUSIC_RECOGNITION {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_MUSIC_RECOGNITION");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_TAB_HEADER {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_TAB_HEADER");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_PLAYBACK {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_PLAYBACK");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_AUTOSTART_FULLSCREEN {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_AUTOSTART_FULLSCREEN");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_AUTOSTART_FIT_TO_SCREEN {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_AUTOSTART_FIT_TO_SCREEN");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_ENABLE_GPU_DEINTERLACING {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_ENABLE_GPU_DEINTERLACING");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_ENABLE_DEINTERLACING {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_ENABLE_DEINTERLACING");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_ENABLE_HARDWARE_ACCELERATION {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_ENABLE_HARDWARE_ACCELERATION");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_ASPECT_RATIO {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_ASPECT_RATIO");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_LANGUAGE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_LANGUAGE");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_SUBTITLE_LANGUAGE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_SUBTITLE_LANGUAGE");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_DISABLE_WPF_HW_ACCEL {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_DISABLE_WPF_HW_ACCEL");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_DISABLE_WPF_HW_ACCEL_TOOLTIP {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_DISABLE_WPF_HW_ACCEL_TOOLTIP");
            }
        }
        
        public static string IDS_OPTIONDLG_VIDEO_ENCODING {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_ENCODING");
            }
        }
        
        public static string IDS_OPTIONDLG_BLU_RAY {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_BLU_RAY");
            }
        }
        
        public static string IDS_OPTIONDLG_DISABLE_KEYBOARD {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_DISABLE_KEYBOARD");
            }
        }
        
        public static string IDS_OPTIONDLG_ERASE_TEMPORARY_BD_FOLDERS {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_ERASE_TEMPORARY_BD_FOLDERS");
            }
        }
        
        public static string IDS_OPTIONDLG_ERASE_TEMPORARY_BD_FOLDERS_TOOLTIP {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_ERASE_TEMPORARY_BD_FOLDERS_TOOLTIP");
            }
        }
        
        public static string IDS_OPTIONDLG_PUBLISH_TAB_HEADER {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_PUBLISH_TAB_HEADER");
            }
        }
        
        public static string IDS_OPTIONDLG_PUBLISH_HEADER {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_PUBLISH_HEADER");
            }
        }
        
        public static string IDS_OPTIONDLG_PUBLISH_VIDEO_MODE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_PUBLISH_VIDEO_MODE");
            }
        }
        
        public static string IDS_OPTIONDLG_PUBLISH_TEMPFOLDER {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_PUBLISH_TEMPFOLDER");
            }
        }
        
        public static string IDS_OPTIONDLG_PUBLISH_CACHE {
            get {
                return StringLoader.LoadString("IDS_OPTIONDLG_PUBLISH_CACHE");
            }
        }
        
        public static string IDS_LIBRARY_DRIVE_REMOVEDLG_TITLE {
            get {
                return StringLoader.LoadString("IDS_LIBRARY_DRIVE_REMOVEDLG_TITLE");
            }
        }
        
        public static string IDS_LIBRARY_DRIVE_REMOVEDLG_QUESTION {
            get {
                return StringLoader.LoadString("IDS_LIBRARY_DRIVE_REMOVEDLG_QUESTION");
            }
        }
        
        public static string IDS_LIBRARY_DRIVE_REMOVEDLG_DRIVE_HEADER {
            get {
                return StringLoader.LoadString("IDS_LIBRARY_DRIVE_REMOVEDLG_DRIVE_HEADER");
            }
        }
        
        public static string IDS_LIBRARY_DRIVE_REMOVEDLG_PHOTO_HEADER {
            get {
                return StringLoader.LoadString("IDS_LIBRARY_DRIVE_REMOVEDLG_PHOTO_HEADER");
            }
        }
        
        public static string IDS_LIBRARY_DRIVE_REMOVEDLG_MUSIC_HEADER {
            get {
                return StringLoader.LoadString("IDS_LIBRARY_DRIVE_REMOVEDLG_MUSIC_HEADER");
            }
        }
        
        public static string IDS_LIBRARY_DRIVE_REMOVEDLG_VIDEO_HEADER {
            get {
                return StringLoader.LoadString("IDS_LIBRARY_DRIVE_REMOVEDLG_VIDEO_HEADER");
            }
        }
        
        public static string IDS_LIBRARY_DRIVE_REMOVEDLG_EDIT_WARNING {
            get {
                return StringLoader.LoadString("IDS_LIBRARY_DRIVE_REMOVEDLG_EDIT_WARNING");
            }
        }
        
        public static string IDS_LIBRARY_DRIVE_REMOVEDLG_PLAYLIST_WARNING {
            get {
                return StringLoader.LoadString("IDS_LIBRARY_DRIVE_REMOVEDLG_PLAYLIST_WARNING");
            }
        }
        
        public static string IDS_LIBRARY_DRIVE_REMOVEDLG_SLIDESHOW_WARNING {
            get {
                return StringLoader.LoadString("IDS_LIBRARY_DRIVE_REMOVEDLG_SLIDESHOW_WARNING");
            }
        }
        
        public static string IDS_UNIT_BYTES {
            get {
                return StringLoader.LoadString("IDS_UNIT_BYTES");
            }
        }
        
        public static string IDS_UNIT_KB {
            get {
                return StringLoader.LoadString("IDS_UNIT_KB");
            }
        }
        
        public static string IDS_UNIT_MB {
            get {
                return StringLoader.LoadString("IDS_UNIT_MB");
            }
        }
        
        public static string IDS_UNIT_GB {
            get {
                return StringLoader.LoadString("IDS_UNIT_GB");
            }
        }
        
        public static string IDS_UNIT_TB {
            get {
                return StringLoader.LoadString("IDS_UNIT_TB");
            }
        }
        
        public static string IDS_UNIT_PB {
            get {
                return StringLoader.LoadString("IDS_UNIT_PB");
            }
        }
        
        public static string IDS_UNIT_BITRATE_BYTES {
            get {
                return StringLoader.LoadString("IDS_UNIT_BITRATE_BYTES");
            }
        }
        
        public static string IDS_UNIT_BITRATE_KB {
            get {
                return StringLoader.LoadString("IDS_UNIT_BITRATE_KB");
            }
        }
        
        public static string IDS_UNIT_BITRATE_MB {
            get {
                return StringLoader.LoadString("IDS_UNIT_BITRATE_MB");
            }
        }
        
        public static string IDS_UNIT_FREQUENCY_BYTES {
            get {
                return StringLoader.LoadString("IDS_UNIT_FREQUENCY_BYTES");
            }
        }
    }
}
