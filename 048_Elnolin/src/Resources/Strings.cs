using Elnolin.Sdk.Resources;

namespace Elnolin.Resources
{
    /// <summary>
    /// Loads strings from resources
    /// </summary>
    static partial class Strings
    {
        //////////////////////////////////////////////////////////////////////////////////////////
        // Dialog Modify Image
        //////////////////////////////////////////////////////////////////////////////////////////
        // Labels
        /// <summary>
        /// Gets string out of resource IDS_IMAGEEDIT_BEFORE
        /// </summary>
        public static string IDS_IMAGEEDIT_BEFORE => StringLoader.LoadString(@"IDS_IMAGEEDIT_BEFORE");

        /// <summary>
        /// Gets string out of resource IDS_IMAGEEDIT_AFTER
        /// </summary>
        public static string IDS_IMAGEEDIT_AFTER => StringLoader.LoadString(@"IDS_IMAGEEDIT_AFTER");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_TAB_ENHANCE
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_TAB_ENHANCE => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_TAB_ENHANCE");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_TAB_ADJUST
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_TAB_ADJUST => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_TAB_ADJUST");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_TAB_EFFECTS
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_TAB_EFFECTS => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_TAB_EFFECTS");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_TAB_FRAMES
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_TAB_FRAMES => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_TAB_FRAMES");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_TITLE
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_TITLE => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_TITLE");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_APPLY
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_APPLY => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_APPLY");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_RESET
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_RESET => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_RESET");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_AUTO_EXPOSURE
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_AUTO_EXPOSURE => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_AUTO_EXPOSURE");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_AUTO_COLOR
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_AUTO_COLOR => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_AUTO_COLOR");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_AUTO_ENHANCE
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_AUTO_ENHANCE => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_AUTO_ENHANCE");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_ADD_FLASH
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_ADD_FLASH => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_ADD_FLASH");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_STRAIGHTEN
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_STRAIGHTEN => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_STRAIGHTEN");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_REDUCE_BACKLIGHT
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_REDUCE_BACKLIGHT => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_REDUCE_BACKLIGHT");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_WARMIFY
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_WARMIFY => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_WARMIFY");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_SATURATION
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_SATURATION => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_SATURATION");

        /// <summary>
        /// Gets string out of resource IDS_DLGMODIFYIMAGE_STRAIGHTEN2
        /// </summary>
        public static string IDS_DLGMODIFYIMAGE_STRAIGHTEN2 => StringLoader.LoadString(@"IDS_DLGMODIFYIMAGE_STRAIGHTEN2");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Dialog Crop Image
        //////////////////////////////////////////////////////////////////////////////////////////
        // Crop image

        /// <summary>
        /// Gets string out of resource IDS_DLGCROPIMAGE_TITLE
        /// </summary>
        public static string IDS_DLGCROPIMAGE_TITLE => StringLoader.LoadString(@"IDS_DLGCROPIMAGE_TITLE");

        // Group Select Option

        /// <summary>
        /// Gets string out of resource IDS_DLGCROPIMAGE_SELECT_OPTION
        /// </summary>
        public static string IDS_DLGCROPIMAGE_SELECT_OPTION => StringLoader.LoadString(@"IDS_DLGCROPIMAGE_SELECT_OPTION");

        // Group Crop By

        /// <summary>
        /// Gets string out of resource IDS_DLGCROPIMAGE_CROPBY
        /// </summary>
        public static string IDS_DLGCROPIMAGE_CROPBY => StringLoader.LoadString(@"IDS_DLGCROPIMAGE_CROPBY");

        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_CUSTOM
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_CUSTOM => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_CUSTOM");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_ORIGINAL
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_ORIGINAL => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_ORIGINAL");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_RATIO5X8
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO5X8 => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_RATIO5X8");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_RATIO9X13
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO9X13 => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_RATIO9X13");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_RATIO10X15
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO10X15 => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_RATIO10X15");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_RATIO13X18
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO13X18 => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_RATIO13X18");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_RATIO20X25
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO20X25 => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_RATIO20X25");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_RATIOLETTER
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIOLETTER => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_RATIOLETTER");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_RATIOA4
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIOA4 => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_RATIOA4");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_SQUAREDISCCOVER
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_SQUAREDISCCOVER => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_SQUAREDISCCOVER");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_RATIO4X3
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO4X3 => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_RATIO4X3");
        /// <summary>
        /// Gets string out of resource IDS_CROP_PROPORTION_MODE_RATIO16X9
        /// </summary>
        public static string IDS_CROP_PROPORTION_MODE_RATIO16X9 => StringLoader.LoadString(@"IDS_CROP_PROPORTION_MODE_RATIO16X9");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Dialog Redeye
        //////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Gets string out of resource IDS_DLGREDEYE_TITLE
        /// </summary>
        public static string IDS_DLGREDEYE_TITLE => StringLoader.LoadString(@"IDS_DLGREDEYE_TITLE");

        // Group Select Option

        /// <summary>
        /// Gets string out of resource IDS_DLGREDEYE_SELECT_OPTION
        /// </summary>
        public static string IDS_DLGREDEYE_SELECT_OPTION => StringLoader.LoadString(@"IDS_DLGREDEYE_SELECT_OPTION");

        /// <summary>
        /// Gets string out of resource IDS_DLGREDEYE_SELECT_OPTION_AUTO
        /// </summary>
        public static string IDS_DLGREDEYE_SELECT_OPTION_AUTO => StringLoader.LoadString(@"IDS_DLGREDEYE_SELECT_OPTION_AUTO");

        /// <summary>
        /// Gets string out of resource IDS_GROUPING_ALBUMS
        /// </summary>
        public static string IDS_GROUPING_ALBUMS => StringLoader.LoadString(@"IDS_GROUPING_ALBUMS");

        /// <summary>
        /// Gets string out of resource IDS_COUNT_SONGS_IN_ALBUM
        /// </summary>
        public static string IDS_COUNT_SONGS_IN_ALBUM => StringLoader.LoadString(@"IDS_COUNT_SONGS_IN_ALBUM");

        /// <summary>
        /// Gets string out of resource IDS_COUNT_ALBUMS
        /// </summary>
        public static string IDS_COUNT_ALBUMS => StringLoader.LoadString(@"IDS_COUNT_ALBUMS");

        /// <summary>
        /// Gets string out of resource IDS_COUNT_TOTAL_SONGS
        /// </summary>
        public static string IDS_COUNT_TOTAL_SONGS => StringLoader.LoadString(@"IDS_COUNT_TOTAL_SONGS");

        /// <summary>
        /// Gets string out of resource IDS_COUNT_TOTAL_DURATION
        /// </summary>
        public static string IDS_COUNT_TOTAL_DURATION => StringLoader.LoadString(@"IDS_COUNT_TOTAL_DURATION");

        /// <summary>
        /// Gets string out of resource IDS_CROP
        /// </summary>
        public static string IDS_CROP => StringLoader.LoadString(@"IDS_CROP");

        /// <summary>
        /// Gets string out of resource IDS_ENHANCE
        /// </summary>
        public static string IDS_ENHANCE => StringLoader.LoadString(@"IDS_ENHANCE");

        /// <summary>
        /// Gets string out of resource IDS_ADD_TO_EXISTING_PLAYLIST
        /// </summary>
        public static string IDS_ADD_TO_EXISTING_PLAYLIST => StringLoader.LoadString(@"IDS_ADD_TO_EXISTING_PLAYLIST");

        /// <summary>
        /// Gets string out of resource IDS_MODIFY
        /// </summary>
        public static string IDS_MODIFY => StringLoader.LoadString(@"IDS_MODIFY");

        /// <summary>
        /// Gets string out of resource IDS_QUICKSHOW
        /// </summary>
        public static string IDS_QUICKSHOW => StringLoader.LoadString(@"IDS_QUICKSHOW");

        /// <summary>
        /// Gets string out of resource IDS_REDEYE
        /// </summary>
        public static string IDS_REDEYE => StringLoader.LoadString(@"IDS_REDEYE");

        /// <summary>
        /// Gets string out of resource IDS_REDO
        /// </summary>
        public static string IDS_REDO => StringLoader.LoadString(@"IDS_REDO");

        /// <summary>
        /// Gets string out of resource IDS_REVERTOORIGINAL
        /// </summary>
        public static string IDS_REVERTOORIGINAL => StringLoader.LoadString(@"IDS_REVERTOORIGINAL");
        
        /// <summary>
        /// Gets string out of resource IDS_UNDO
        /// </summary>
        public static string IDS_UNDO => StringLoader.LoadString(@"IDS_UNDO");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Compilation VideoProcessing Optionsview
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_VIDEO_ASPECT_RATIO_HEADER
        /// </summary>
        public static string IDS_VIDEO_ASPECT_RATIO_HEADER => StringLoader.LoadString(@"IDS_VIDEO_ASPECT_RATIO_HEADER");
        /// <summary>
        /// Gets string out of resource IDS_VIDEO_ASPECT_RATIO_ORIGINAL
        /// </summary>
        public static string IDS_VIDEO_ASPECT_RATIO_ORIGINAL => StringLoader.LoadString(@"IDS_VIDEO_ASPECT_RATIO_ORIGINAL");
        /// <summary>
        /// Gets string out of resource IDS_VIDEO_ASPECT_RATIO_STRETCH
        /// </summary>
        public static string IDS_VIDEO_ASPECT_RATIO_STRETCH => StringLoader.LoadString(@"IDS_VIDEO_ASPECT_RATIO_STRETCH");
        /// <summary>
        /// Gets string out of resource IDS_VIDEO_ASPECT_RATIO_ZOOM_PROPORTIONAL
        /// </summary>
        public static string IDS_VIDEO_ASPECT_RATIO_ZOOM_PROPORTIONAL => StringLoader.LoadString(@"IDS_VIDEO_ASPECT_RATIO_ZOOM_PROPORTIONAL");
        /// <summary>
        /// Gets string out of resource IDS_VIDEO_ASPECT_RATIO_NON_LINEAR_STRETCHING
        /// </summary>
        public static string IDS_VIDEO_ASPECT_RATIO_NON_LINEAR_STRETCHING => StringLoader.LoadString(@"IDS_VIDEO_ASPECT_RATIO_NON_LINEAR_STRETCHING");

        /// <summary>
        /// Gets string out of resource IDS_AUDIO_DYNAMIC_RANGE_CONTROL_AUTO
        /// </summary>
        public static string IDS_AUDIO_DYNAMIC_RANGE_CONTROL_AUTO => StringLoader.LoadString(@"IDS_AUDIO_DYNAMIC_RANGE_CONTROL_AUTO");
        /// <summary>
        /// Gets string out of resource IDS_AUDIO_DYNAMIC_RANGE_CONTROL_ON
        /// </summary>
        public static string IDS_AUDIO_DYNAMIC_RANGE_CONTROL_ON => StringLoader.LoadString(@"IDS_AUDIO_DYNAMIC_RANGE_CONTROL_ON");
        /// <summary>
        /// Gets string out of resource IDS_AUDIO_DYNAMIC_RANGE_CONTROL_OFF
        /// </summary>
        public static string IDS_AUDIO_DYNAMIC_RANGE_CONTROL_OFF => StringLoader.LoadString(@"IDS_AUDIO_DYNAMIC_RANGE_CONTROL_OFF");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Media Library
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_ADDTO_MEDIALIBRARY
        /// </summary>
        public static string IDS_ADDTO_MEDIALIBRARY => StringLoader.LoadString(@"IDS_ADDTO_MEDIALIBRARY");
        /// <summary>
        /// Gets string out of resource IDS_ADD_FOLDER
        /// </summary>
        public static string IDS_ADD_FOLDER => StringLoader.LoadString(@"IDS_ADD_FOLDER");
        /// <summary>
        /// Gets string out of resource IDS_ADDING_FOLDER
        /// </summary>
        public static string IDS_ADDING_FOLDER => StringLoader.LoadString(@"IDS_ADDING_FOLDER");
        /// <summary>
        /// Gets string out of resource IDS_CANNOT_ADD_FOLDER
        /// </summary>
        public static string IDS_CANNOT_ADD_FOLDER => StringLoader.LoadString(@"IDS_CANNOT_ADD_FOLDER");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Preview
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_VIDEO_SUBTITLE
        /// </summary>
        public static string IDS_VIDEO_SUBTITLE => StringLoader.LoadString(@"IDS_VIDEO_SUBTITLE");
        /// <summary>
        /// Gets string out of resource IDS_VIDEO_SUBTITLESTYLE
        /// </summary>
        public static string IDS_VIDEO_SUBTITLESTYLE => StringLoader.LoadString(@"IDS_VIDEO_SUBTITLESTYLE");
        /// <summary>
        /// Gets string out of resource IDS_VIDEO_LANGUAGES_HEADER
        /// </summary>
        public static string IDS_VIDEO_LANGUAGES_HEADER => StringLoader.LoadString(@"IDS_VIDEO_LANGUAGES_HEADER");
        /// <summary>
        /// Gets string out of resource IDS_SUBTITLES_HEADER
        /// </summary>
        public static string IDS_SUBTITLES_HEADER => StringLoader.LoadString(@"IDS_SUBTITLES_HEADER");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Song info
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_GET_SONG_INFO
        /// </summary>
        public static string IDS_GET_SONG_INFO => StringLoader.LoadString(@"IDS_GET_SONG_INFO");
        /// <summary>
        /// Gets string out of resource IDS_EDIT_SONG_INFO
        /// </summary>
        public static string IDS_EDIT_SONG_INFO => StringLoader.LoadString(@"IDS_EDIT_SONG_INFO");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Slideshow (aka Storyboard)
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_COPY_TO_LIBRARY
        /// </summary>
        public static string IDS_COPY_TO_LIBRARY => StringLoader.LoadString(@"IDS_COPY_TO_LIBRARY");
        /// <summary>
        /// Gets string out of resource IDS_ADD_PHOTOS_AND_VIDEOS
        /// </summary>
        public static string IDS_ADD_PHOTOS_AND_VIDEOS => StringLoader.LoadString(@"IDS_ADD_PHOTOS_AND_VIDEOS");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Publish
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_ADVANCED_EDITING
        /// </summary>
        public static string IDS_ADVANCED_EDITING => StringLoader.LoadString(@"IDS_ADVANCED_EDITING");
        /// <summary>
        /// Gets string out of resource IDS_ADVANCED_EDITING_APP_NOT_OPENED
        /// </summary>
        public static string IDS_ADVANCED_EDITING_APP_NOT_OPENED => StringLoader.LoadString(@"IDS_ADVANCED_EDITING_APP_NOT_OPENED");
        /// <summary>
        /// Gets string out of resource IDS_ADVANCED_EDITING_NEROVIDEO_OPEN
        /// </summary>
        public static string IDS_ADVANCED_EDITING_NEROVIDEO_OPEN => StringLoader.LoadString(@"IDS_ADVANCED_EDITING_NEROVIDEO_OPEN");
        /// <summary>
        /// Gets string out of resource IDS_ADVANCED_EDITING_SELLEVAN_OPEN
        /// </summary>
        public static string IDS_ADVANCED_EDITING_SELLEVAN_OPEN => StringLoader.LoadString(@"IDS_ADVANCED_EDITING_SELLEVAN_OPEN");
        /// <summary>
        /// Gets string out of resource IDS_ADVANCED_EDITING_EDITERROR
        /// </summary>
        public static string IDS_ADVANCED_EDITING_EDITERROR => StringLoader.LoadString(@"IDS_ADVANCED_EDITING_EDITERROR");
        /// <summary>
        /// Gets string out of resource IDS_ADVANCED_EDITING_ERROR_FILES
        /// </summary>
        public static string IDS_ADVANCED_EDITING_ERROR_FILES => StringLoader.LoadString(@"IDS_ADVANCED_EDITING_ERROR_FILES");
        /// <summary>
        /// Gets string out of resource IDS_ADVANCED_AUTHORING_WITH_NEROVIDEO
        /// </summary>
        public static string IDS_ADVANCED_AUTHORING_WITH_NEROVIDEO => StringLoader.LoadString(@"IDS_ADVANCED_AUTHORING_WITH_NEROVIDEO");
        /// <summary>
        /// Gets string out of resource IDS_ADVANCED_AUTHORING_WITH_SELLEVAN
        /// </summary>
        public static string IDS_ADVANCED_AUTHORING_WITH_SELLEVAN => StringLoader.LoadString(@"IDS_ADVANCED_AUTHORING_WITH_SELLEVAN");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Slideshows Edit
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_EDIT_SLIDESHOW
        /// </summary>
        public static string IDS_EDIT_SLIDESHOW => StringLoader.LoadString(@"IDS_EDIT_SLIDESHOW");
        /// <summary>
        /// Gets string out of resource IDS_SLIDESHOW_PREFIX
        /// </summary>
        public static string IDS_SLIDESHOW_PREFIX => StringLoader.LoadString(@"IDS_SLIDESHOW_PREFIX");
        /// <summary>
        /// Gets string out of resource IDS_SLIDESHOW_OSD
        /// </summary>
        public static string IDS_SLIDESHOW_OSD => StringLoader.LoadString(@"IDS_SLIDESHOW_OSD");
        /// <summary>
        /// Gets string out of resource IDS_SLIDESHOW_OSD_FRAME_RATE
        /// </summary>
        public static string IDS_SLIDESHOW_OSD_FRAME_RATE => StringLoader.LoadString(@"IDS_SLIDESHOW_OSD_FRAME_RATE");
        /// <summary>
        /// Gets string out of resource IDS_SLIDESHOW_ENTERNAME
        /// </summary>
        public static string IDS_SLIDESHOW_ENTERNAME => StringLoader.LoadString(@"IDS_SLIDESHOW_ENTERNAME");
        /// <summary>
        /// Gets string out of resource IDS_SLIDESHOW_NAMEEXISTS
        /// </summary>
        public static string IDS_SLIDESHOW_NAMEEXISTS => StringLoader.LoadString(@"IDS_SLIDESHOW_NAMEEXISTS");
        /// <summary>
        /// Gets string out of resource IDS_SLIDESHOW_AUTOSAVE_INFO
        /// </summary>
        public static string IDS_SLIDESHOW_AUTOSAVE_INFO => StringLoader.LoadString(@"IDS_SLIDESHOW_AUTOSAVE_INFO");
        /// <summary>
        /// Gets string out of resource IDS_SLIDESHOW_NONE_EXISTING
        /// </summary>
        public static string IDS_SLIDESHOW_NONE_EXISTING => StringLoader.LoadString(@"IDS_SLIDESHOW_NONE_EXISTING");
        /// <summary>
        /// Gets string out of resource IDS_SLIDESHOW_NONE_EXISTING_TIP_2
        /// </summary>
        public static string IDS_SLIDESHOW_NONE_EXISTING_TIP_2 => StringLoader.LoadString(@"IDS_SLIDESHOW_NONE_EXISTING_TIP_2");
        /// <summary>
        /// Gets string out of resource IDS_STORYBOARD
        /// </summary>
        public static string IDS_STORYBOARD => StringLoader.LoadString(@"IDS_STORYBOARD");
        /// <summary>
        /// Gets string out of resource IDS_ADDMOREITEMS
        /// </summary>
        public static string IDS_ADDMOREITEMS => StringLoader.LoadString(@"IDS_ADDMOREITEMS");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Utility 
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_DELETE_PLAYLIST
        /// </summary>
        public static string IDS_DELETE_PLAYLIST => StringLoader.LoadString(@"IDS_DELETE_PLAYLIST");
        /// <summary>
        /// Gets string out of resource IDS_DELETE_SLIDESHOW
        /// </summary>
        public static string IDS_DELETE_SLIDESHOW => StringLoader.LoadString(@"IDS_DELETE_SLIDESHOW");
        /// <summary>
        /// Gets string out of resource IDS_DELETE_SLIDESHOWS
        /// </summary>
        public static string IDS_DELETE_SLIDESHOWS => StringLoader.LoadString(@"IDS_DELETE_SLIDESHOWS");
        /// <summary>
        /// Gets string out of resource IDS_PLAYLIST_DELETEDLG_QUESTION_FORMAT
        /// </summary>
        public static string IDS_PLAYLIST_DELETEDLG_QUESTION_FORMAT => StringLoader.LoadString(@"IDS_PLAYLIST_DELETEDLG_QUESTION_FORMAT");
        /// <summary>
        /// Gets string out of resource IDS_SLIDESHOW_DELETEDLG_QUESTION_FORMAT
        /// </summary>
        public static string IDS_SLIDESHOW_DELETEDLG_QUESTION_FORMAT => StringLoader.LoadString(@"IDS_SLIDESHOW_DELETEDLG_QUESTION_FORMAT");
        /// <summary>
        /// Gets string out of resource IDS_SLIDESHOW_MULTI_DELETEDLG_QUESTION_FORMAT
        /// </summary>
        public static string IDS_SLIDESHOW_MULTI_DELETEDLG_QUESTION_FORMAT => StringLoader.LoadString(@"IDS_SLIDESHOW_MULTI_DELETEDLG_QUESTION_FORMAT");
        /// <summary>
        /// Gets string out of resource IDS_DELETE_PROJECT_QUESTION_FORMAT
        /// </summary>
        public static string IDS_DELETE_PROJECT_QUESTION_FORMAT => StringLoader.LoadString(@"IDS_DELETE_PROJECT_QUESTION_FORMAT");
        /// <summary>
        /// Gets string out of resource IDS_DELETE_PROJECTS_QUESTION_FORMAT
        /// </summary>
        public static string IDS_DELETE_PROJECTS_QUESTION_FORMAT => StringLoader.LoadString(@"IDS_DELETE_PROJECTS_QUESTION_FORMAT");
        /// <summary>
        /// Gets string out of resource IDS_PLAYLIST_ENTERNAME
        /// </summary>
        public static string IDS_PLAYLIST_ENTERNAME => StringLoader.LoadString(@"IDS_PLAYLIST_ENTERNAME");
        /// <summary>
        /// Gets string out of resource IDS_PLAYLIST_NAMEEXISTS
        /// </summary>
        public static string IDS_PLAYLIST_NAMEEXISTS => StringLoader.LoadString(@"IDS_PLAYLIST_NAMEEXISTS");
        /// <summary>
        /// Gets string out of resource IDS_PLAYLIST_NEW_PLAYLIST
        /// </summary>
        public static string IDS_PLAYLIST_NEW_PLAYLIST => StringLoader.LoadString(@"IDS_PLAYLIST_NEW_PLAYLIST");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Tooltips
        //////////////////////////////////////////////////////////////////////////////////////////
        //////////////////////////////////////////////////////////////////////////////////////////
        // ML Progress Visualization Tooltip
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_CANCEL_LIBRARY_UPDATE
        /// </summary>
        public static string IDS_TOOLTIP_CANCEL_LIBRARY_UPDATE => StringLoader.LoadString(@"IDS_TOOLTIP_CANCEL_LIBRARY_UPDATE");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_LIBRARY_UPDATE_RUNNING
        /// </summary>
        public static string IDS_TOOLTIP_LIBRARY_UPDATE_RUNNING => StringLoader.LoadString(@"IDS_TOOLTIP_LIBRARY_UPDATE_RUNNING");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_BROWSING_IMPORT_MEDIA
        /// </summary>
        public static string IDS_TOOLTIP_BROWSING_IMPORT_MEDIA => StringLoader.LoadString(@"IDS_TOOLTIP_BROWSING_IMPORT_MEDIA");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Search Text Box
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_MEDIAITEM_SEARCHFIELD
        /// </summary>
        public static string IDS_TOOLTIP_MEDIAITEM_SEARCHFIELD => StringLoader.LoadString(@"IDS_TOOLTIP_MEDIAITEM_SEARCHFIELD");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_MEDIAITEM_CLEAR_SEARCHFIELD
        /// </summary>
        public static string IDS_TOOLTIP_MEDIAITEM_CLEAR_SEARCHFIELD => StringLoader.LoadString(@"IDS_TOOLTIP_MEDIAITEM_CLEAR_SEARCHFIELD");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Button Help
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_HEADER_VIEW_BUTTON_HELP
        /// </summary>
        public static string IDS_TOOLTIP_HEADER_VIEW_BUTTON_HELP => StringLoader.LoadString(@"IDS_TOOLTIP_HEADER_VIEW_BUTTON_HELP");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Publish
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_BROWSING_PUBLISH
        /// </summary>
        public static string IDS_TOOLTIP_BROWSING_PUBLISH => StringLoader.LoadString(@"IDS_TOOLTIP_BROWSING_PUBLISH");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_MUSIC_BROWSING_PUBLISH
        /// </summary>
        public static string IDS_TOOLTIP_MUSIC_BROWSING_PUBLISH => StringLoader.LoadString(@"IDS_TOOLTIP_MUSIC_BROWSING_PUBLISH");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Memorize
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_MUSIC_CREATE_PLAYLIST
        /// </summary>
        public static string IDS_TOOLTIP_MUSIC_CREATE_PLAYLIST => StringLoader.LoadString(@"IDS_TOOLTIP_MUSIC_CREATE_PLAYLIST");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_PLAYBACK_PREVIEW
        /// </summary>
        public static string IDS_TOOLTIP_PLAYBACK_PREVIEW => StringLoader.LoadString(@"IDS_TOOLTIP_PLAYBACK_PREVIEW");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_PLAYBACK_SLIDESHOW
        /// </summary>
        public static string IDS_TOOLTIP_PLAYBACK_SLIDESHOW => StringLoader.LoadString(@"IDS_TOOLTIP_PLAYBACK_SLIDESHOW");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_IMAGEBROWSING_CREATE_SLIDESHOW
        /// </summary>
        public static string IDS_TOOLTIP_IMAGEBROWSING_CREATE_SLIDESHOW => StringLoader.LoadString(@"IDS_TOOLTIP_IMAGEBROWSING_CREATE_SLIDESHOW");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_VIDEOBROWSING_CREATE_SLIDESHOW
        /// </summary>
        public static string IDS_TOOLTIP_VIDEOBROWSING_CREATE_SLIDESHOW => StringLoader.LoadString(@"IDS_TOOLTIP_VIDEOBROWSING_CREATE_SLIDESHOW");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_IMAGEBROWSING_EDIT
        /// </summary>
        public static string IDS_TOOLTIP_IMAGEBROWSING_EDIT => StringLoader.LoadString(@"IDS_TOOLTIP_IMAGEBROWSING_EDIT");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_EDIT
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_EDIT => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_EDIT");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOW_EDIT
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOW_EDIT => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOW_EDIT");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_IMAGEEDIT_ROTATE_LEFT
        /// </summary>
        public static string IDS_TOOLTIP_IMAGEEDIT_ROTATE_LEFT => StringLoader.LoadString(@"IDS_TOOLTIP_IMAGEEDIT_ROTATE_LEFT");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_IMAGEEDIT_ROTATE_RIGHT
        /// </summary>
        public static string IDS_TOOLTIP_IMAGEEDIT_ROTATE_RIGHT => StringLoader.LoadString(@"IDS_TOOLTIP_IMAGEEDIT_ROTATE_RIGHT");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_THEMES
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_THEMES => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_THEMES");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_TITLES
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_TITLES => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_TITLES");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_MUSIC_AND_DURATION
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_MUSIC_AND_DURATION => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_MUSIC_AND_DURATION");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_ADD_MEDIA
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_ADD_MEDIA => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_ADD_MEDIA");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_EXPAND_STORYBOARD
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_EXPAND_STORYBOARD => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_EXPAND_STORYBOARD");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_COLLAPSE_STORYBOARD
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_COLLAPSE_STORYBOARD => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_COLLAPSE_STORYBOARD");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_PUBLISH
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_PUBLISH => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_PUBLISH");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_FRAME_BACK
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_FRAME_BACK => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_FRAME_BACK");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_FRAME_NEXT
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_FRAME_NEXT => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_FRAME_NEXT");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_ADVANCED_EDITING_WITH_NEROVIDEO
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_ADVANCED_EDITING_WITH_NEROVIDEO => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_ADVANCED_EDITING_WITH_NEROVIDEO");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_SLIDESHOWEDIT_ADVANCED_EDITING_WITH_SELLEVAN
        /// </summary>
        public static string IDS_TOOLTIP_SLIDESHOWEDIT_ADVANCED_EDITING_WITH_SELLEVAN => StringLoader.LoadString(@"IDS_TOOLTIP_SLIDESHOWEDIT_ADVANCED_EDITING_WITH_SELLEVAN");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_PUBLISH_ADVANCED_AUTHORING_WITH_NEROVIDEO
        /// </summary>
        public static string IDS_TOOLTIP_PUBLISH_ADVANCED_AUTHORING_WITH_NEROVIDEO => StringLoader.LoadString(@"IDS_TOOLTIP_PUBLISH_ADVANCED_AUTHORING_WITH_NEROVIDEO");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_PUBLISH_ADVANCED_AUTHORING_WITH_SELLEVAN
        /// </summary>
        public static string IDS_TOOLTIP_PUBLISH_ADVANCED_AUTHORING_WITH_SELLEVAN => StringLoader.LoadString(@"IDS_TOOLTIP_PUBLISH_ADVANCED_AUTHORING_WITH_SELLEVAN");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_REMOVE_SLIDESHOW_ITEM
        /// </summary>
        public static string IDS_TOOLTIP_REMOVE_SLIDESHOW_ITEM => StringLoader.LoadString(@"IDS_TOOLTIP_REMOVE_SLIDESHOW_ITEM");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Remove
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_REMOVE_FROM_COMPILATION
        /// </summary>
        public static string IDS_TOOLTIP_REMOVE_FROM_COMPILATION => StringLoader.LoadString(@"IDS_TOOLTIP_REMOVE_FROM_COMPILATION");

        //////////////////////////////////////////////////////////////////////////////////////////
        // Modify
        //////////////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_IMAGEEDIT_UNDO
        /// </summary>
        public static string IDS_TOOLTIP_IMAGEEDIT_UNDO => StringLoader.LoadString(@"IDS_TOOLTIP_IMAGEEDIT_UNDO");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_IMAGEEDIT_REDO
        /// </summary>
        public static string IDS_TOOLTIP_IMAGEEDIT_REDO => StringLoader.LoadString(@"IDS_TOOLTIP_IMAGEEDIT_REDO");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_IMAGEEDIT_AUTOENHANCE
        /// </summary>
        public static string IDS_TOOLTIP_IMAGEEDIT_AUTOENHANCE => StringLoader.LoadString(@"IDS_TOOLTIP_IMAGEEDIT_AUTOENHANCE");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_IMAGEEDIT_REDEYE
        /// </summary>
        public static string IDS_TOOLTIP_IMAGEEDIT_REDEYE => StringLoader.LoadString(@"IDS_TOOLTIP_IMAGEEDIT_REDEYE");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_IMAGEEDIT_MODIFY
        /// </summary>
        public static string IDS_TOOLTIP_IMAGEEDIT_MODIFY => StringLoader.LoadString(@"IDS_TOOLTIP_IMAGEEDIT_MODIFY");
        /// <summary>
        /// Gets string out of resource IDS_TOOLTIP_IMAGEEDIT_CROP
        /// </summary>
        public static string IDS_TOOLTIP_IMAGEEDIT_CROP => StringLoader.LoadString(@"IDS_TOOLTIP_IMAGEEDIT_CROP");
    }
}
