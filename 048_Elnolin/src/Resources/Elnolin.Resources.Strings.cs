/*
 * Exposes localized text as static string properties, each of which passes its own quoted key to
 * Elnolin.Sdk.Resources.StringLoader.LoadString and returns the result. Nothing is stored here, so
 * every read of a property makes a fresh loader call and returns whatever the loader gives at that
 * moment. The class keeps no state and has no setup step or required order of access; any such
 * rule belongs to the loader. The quoted literal, not the property name, decides which entry is
 * fetched.
 */
namespace Elnolin.Resources
{
    using System.Runtime.CompilerServices;

    internal static partial class Strings
    {
        /// <summary>
        /// The property name and the quoted key are the same text. The loader only sees the
        /// literal, so renaming the property alone keeps the lookup unchanged, while editing the
        /// literal makes it fetch a different entry.
        /// </summary>
        public static string IDS_PLACES_CREATEGROUP => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP");

        /// <summary>
        /// Because the getter is expression-bodied, the loader runs on every read. A caller that
        /// copies the result into a field keeps that one result, even if later reads of this
        /// property would return different text.
        /// </summary>
        public static string IDS_PLACES_CREATEGROUP_DEFAULTNAME => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_DEFAULTNAME");

        public static string IDS_PLACES_CREATEGROUP_EXIST => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_EXIST");

        public static string IDS_PLACES_CREATEGROUP_CREATE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_CREATE");

        public static string IDS_PLACES_DELETE_GROUP => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_DELETE_GROUP");

        public static string IDS_PLACES_CREATEGROUP_DESC1 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_DESC1");

        public static string IDS_PLACES_CREATEGROUP_DESC2 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_DESC2");

        public static string IDS_PLACES_ADDTO_GROUP => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_ADDTO_GROUP");

        public static string IDS_PLACES_DELETE_GROUP_TITLE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_DELETE_GROUP_TITLE");

        public static string IDS_PLACES_DELETE_GROUP_QUESTION => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_DELETE_GROUP_QUESTION");

        /// <summary>
        /// This key and the three after it differ only in their suffixes, and each is a separate
        /// lookup. Nothing in this class chooses between the count form and the single-item form;
        /// that choice happens wherever the properties are read.
        /// </summary>
        public static string IDS_PLACES_CREATEGROUP_PLACES_COUNT => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_PLACES_COUNT");

        public static string IDS_PLACES_CREATEGROUP_ONE_PLACE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_ONE_PLACE");

        public static string IDS_PLACES_CREATEGROUP_PLACES_ADD_COUNT => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_PLACES_ADD_COUNT");

        public static string IDS_PLACES_CREATEGROUP_ADD_ONE_PLACE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_ADD_ONE_PLACE");

        public static string IDS_PLACES_CREATEGROUP_REMOVE_PLACE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_REMOVE_PLACE");

        public static string IDS_PLACES_CREATEGROUP_REMOVE_PLACE_QUESTION => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_REMOVE_PLACE_QUESTION");

        /// <summary>
        /// The two prompt keys are fetched independently, so showing both costs two loader calls.
        /// This class does not join them into one string.
        /// </summary>
        public static string IDS_PLACES_CREATEGROUP_EMPTY_PROMPT1 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_EMPTY_PROMPT1");

        public static string IDS_PLACES_CREATEGROUP_EMPTY_PROMPT2 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLACES_CREATEGROUP_EMPTY_PROMPT2");

        /// <summary>
        /// Each sample entry is its own lookup. Reading the four names and the four message
        /// properties below makes eight loader calls.
        /// </summary>
        public static string IDS_SAMPLE_ALBUM => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAMPLE_ALBUM");

        public static string IDS_SAMPLE_WATCHLIST => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAMPLE_WATCHLIST");

        public static string IDS_SAMPLE_PLAYLIST => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAMPLE_PLAYLIST");

        public static string IDS_SAMPLE_SLIDESHOW => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAMPLE_SLIDESHOW");

        public static string IDS_SAMPLE_MSG1 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAMPLE_MSG1");

        public static string IDS_SAMPLE_MSG2 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAMPLE_MSG2");

        public static string IDS_SAMPLE_MSG3 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAMPLE_MSG3");

        public static string IDS_SAMPLE_MSG4 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAMPLE_MSG4");

        public static string IDS_OPTIONDLG_VIDEO_ENABLE_DEFAULT_LANGUAGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_ENABLE_DEFAULT_LANGUAGE");

        public static string IDS_OPTIONDLG_VIDEO_PREFERRED_LANGUAGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_VIDEO_PREFERRED_LANGUAGE");

        /// <summary>
        /// The literal keeps the same spelling as the property name, so searching for either finds
        /// both the accessor and the key it sends.
        /// </summary>
        public static string IDS_ELLEMEX_VIDEOSHUFFLE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ELLEMEX_VIDEOSHUFFLE");

        public static string IDS_SUBTITLE_RENAME => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SUBTITLE_RENAME");

        public static string IDS_DEMO_WRITE_PROTECTED => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEMO_WRITE_PROTECTED");

        public static string IDS_DEMO_VIEW => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEMO_VIEW");

        /// <summary>
        /// The four keys sharing the IDS_OFFSET_SUBTITLES stem are unrelated as far as the loader
        /// can tell. Each one needs its own resource entry.
        /// </summary>
        public static string IDS_OFFSET_SUBTITLES => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OFFSET_SUBTITLES");

        public static string IDS_OFFSET_SUBTITLES_DESCRIPTION => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OFFSET_SUBTITLES_DESCRIPTION");

        public static string IDS_OFFSET_SUBTITLES_MESSAGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OFFSET_SUBTITLES_MESSAGE");

        public static string IDS_OFFSET_SUBTITLES_ADJUST => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OFFSET_SUBTITLES_ADJUST");

        public static string IDS_MOVIE_TVSHOW_FILTER_WITH => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MOVIE_TVSHOW_FILTER_WITH");

        public static string IDS_MOVIE_TVSHOW_FILTER_WITHOUT => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MOVIE_TVSHOW_FILTER_WITHOUT");

        /// <summary>
        /// The keys from here to the tooltip entry all start with IDS_OPTIONDLG or a close variant.
        /// Each is a plain pass-through, so a missing entry affects only the property that asks for
        /// it.
        /// </summary>
        public static string IDS_OPTIONDLG_USE_3RD_PARTY_APPLICATION_MESSAGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_USE_3RD_PARTY_APPLICATION_MESSAGE");

        public static string IDS_OPTIONDLG_3RD_PARTY_APPLICATION => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_3RD_PARTY_APPLICATION");

        public static string IDS_OPTIONDLG_3RD_PARTY_APPLICATION_PARAMETERS => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_3RD_PARTY_APPLICATION_PARAMETERS");

        public static string IDS_OPTIONDLG_3RD_PARTY_APPLICATION_PARAMETERS_TOOLTIP => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_3RD_PARTY_APPLICATION_PARAMETERS_TOOLTIP");

        public static string IDS_SLIDESHOW_THEME_EDIT_IN_NEROVIDEO => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_THEME_EDIT_IN_NEROVIDEO");

        public static string IDS_DOWNLOAD_ONE_DRIVE_FILE_UNFINISHED => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DOWNLOAD_ONE_DRIVE_FILE_UNFINISHED");

        public static string IDS_GET_ELLEMEX_360_VR_APP => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GET_ELLEMEX_360_VR_APP");

        public static string IDS_INSTALL_ELLEMEX_360_VR_APP_DESCRIPTION => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_INSTALL_ELLEMEX_360_VR_APP_DESCRIPTION");

        public static string IDS_ONEDRIVE_DOWNLOAD => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONEDRIVE_DOWNLOAD");

        public static string IDS_CRASHED_MESSAGE1 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CRASHED_MESSAGE1");

        public static string IDS_CRASHED_MESSAGE2 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CRASHED_MESSAGE2");

        public static string IDS_GUIDE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GUIDE");

        public static string IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_MEDIUM_RESOLUTION => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DEVICE_SETTINGS_TRANSCODING_VIDEO_MEDIUM_RESOLUTION");

        public static string IDS_HELP_TOPICS => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_HELP_TOPICS");

        /// <summary>
        /// This key has no IDS_ prefix, and it is passed without one. The lookup follows the
        /// literal exactly as written, not a naming pattern shared with its neighbours.
        /// </summary>
        public static string DRAGDROP_ONEDRIVE_FOLDER_MESSAGE => Elnolin.Sdk.Resources.StringLoader.LoadString("DRAGDROP_ONEDRIVE_FOLDER_MESSAGE");

        public static string IDS_MORE_LIFETHEMES => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MORE_LIFETHEMES");

        public static string IDS_ADVANCED_DECODING => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADVANCED_DECODING");

        public static string IDS_ADVANCED_DECODING_MESSAGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADVANCED_DECODING_MESSAGE");

        /// <summary>
        /// IDS_ACTIVE and IDS_ACTIVED differ by one trailing letter and are distinct keys. Swapping
        /// the two properties at a call site fetches the other entry's text.
        /// </summary>
        public static string IDS_ACTIVE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACTIVE");

        public static string IDS_ACTIVED => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACTIVED");

        /// <summary>
        /// The key is sent exactly as spelled here, and the message key below repeats that
        /// spelling. Changing the spelling of either literal points it at a different resource
        /// entry.
        /// </summary>
        public static string IDS_EXTRA_THRMES => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EXTRA_THRMES");

        public static string IDS_EXTRA_THRMES_MESSAGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EXTRA_THRMES_MESSAGE");

        public static string IDS_SLIDESHOW_THEME_EDIT_NO_NEROVIDEO => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_THEME_EDIT_NO_NEROVIDEO");

        public static string IDS_UNSUPPORTED_FORMATS_MESSAGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UNSUPPORTED_FORMATS_MESSAGE");

        public static string IDS_CANNOT_PLAY_MESSAGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CANNOT_PLAY_MESSAGE");

        public static string IDS_GOTO_OPTIONS => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GOTO_OPTIONS");

        /// <summary>
        /// The update and repair keys below are independent lookups. The order of the properties in
        /// this class has no effect on how or when any of them is loaded.
        /// </summary>
        public static string IDS_MENU_NEW_VERSION => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MENU_NEW_VERSION");

        public static string IDS_UPDATE_UPDATE_NOW => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATE_UPDATE_NOW");

        public static string IDS_UPDATE_SKIP => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATE_SKIP");

        public static string IDS_REPAIR_REPAIR_NOW => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_REPAIR_REPAIR_NOW");

        public static string IDS_REPAIR_TITLE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_REPAIR_TITLE");

        public static string IDS_REPAIR_DETAIL => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_REPAIR_DETAIL");

        public static string IDS_REPAIR_LAUNCH_START => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_REPAIR_LAUNCH_START");

        public static string IDS_UPDATE_NEW_VERSION_IS_AVAILABLE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATE_NEW_VERSION_IS_AVAILABLE");

        public static string IDS_UPDATE_NEW_VERSION_TITLE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UPDATE_NEW_VERSION_TITLE");

        public static string IDS_TURN_ON_HDR_TIP => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TURN_ON_HDR_TIP");

        public static string IDS_TURN_OFF_HDR_TIP => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TURN_OFF_HDR_TIP");

        public static string IDS_UNSUPPORTED_AUDIO => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_UNSUPPORTED_AUDIO");

        public static string IDS_ELLEMEX_AI_UPSCALING => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ELLEMEX_AI_UPSCALING");

        public static string IDS_PLAY_VIDEO_WITH_360 => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLAY_VIDEO_WITH_360");

        /// <summary>
        /// IDS_PLABACK_MODE, IDS_PLABACK_RESUME and IDS_PLABACK_BEGIN share one spelling of their
        /// stem, and the literals carry it unchanged. Any key with that stem must match it
        /// character for character to resolve to the same entries.
        /// </summary>
        public static string IDS_PLABACK_MODE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLABACK_MODE");

        public static string IDS_PLABACK_RESUME => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLABACK_RESUME");

        public static string IDS_PLAY_VIDEO_FROM_WHERE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLAY_VIDEO_FROM_WHERE");

        public static string IDS_PLAY_VIDEO_WHERE_CONFIRM => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLAY_VIDEO_WHERE_CONFIRM");

        public static string IDS_PLABACK_BEGIN => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PLABACK_BEGIN");

        public static string IDS_HEVC_DESCRIPTION => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_HEVC_DESCRIPTION");

        public static string IDS_HEVC_OPEN => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_HEVC_OPEN");

        public static string IDS_OPTIONDLG_DISABLE_AUDIO_LYRICS => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPTIONDLG_DISABLE_AUDIO_LYRICS");

        /// <summary>
        /// The six IDS_AB_REPEAT keys are separate entries. This class keeps no link between them,
        /// so each state's text is fetched on its own when its property is read.
        /// </summary>
        public static string IDS_AB_REPEAT_OFF => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_AB_REPEAT_OFF");

        public static string IDS_AB_REPEAT_SETA => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_AB_REPEAT_SETA");

        public static string IDS_AB_REPEAT_SETB => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_AB_REPEAT_SETB");

        public static string IDS_AB_REPEAT_AB => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_AB_REPEAT_AB");

        public static string IDS_AB_REPEAT_CHAPTER => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_AB_REPEAT_CHAPTER");

        public static string IDS_AB_REPEAT_TITLE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_AB_REPEAT_TITLE");

        /// <summary>
        /// The subtitle and lyric keys from here to IDS_CHANGE_SETTING are pass-throughs like all
        /// the others. Reading one does not load or prepare any neighbouring entry.
        /// </summary>
        public static string IDS_OPEN_SUBTITLE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPEN_SUBTITLE");

        public static string IDS_SEARCH_LYRIC_ONLINE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SEARCH_LYRIC_ONLINE");

        public static string IDS_NO_LYRIC => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NO_LYRIC");

        public static string IDS_LYRIC_DISCLAIMER => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_LYRIC_DISCLAIMER");

        public static string IDS_SUBTITLE_FILES => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SUBTITLE_FILES");

        public static string IDS_ONLINE_LYRIC_GOOGLE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONLINE_LYRIC_GOOGLE");

        public static string IDS_ONLINE_LYRIC_BING => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONLINE_LYRIC_BING");

        public static string IDS_SAVE_ONLINE_LYRICS => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAVE_ONLINE_LYRICS");

        public static string IDS_DELETE_ONLINE_LYRICS => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE_ONLINE_LYRICS");

        public static string IDS_ONLINE_LYRIC_SEARCH => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONLINE_LYRIC_SEARCH");

        public static string IDS_ONLINE_LYRIC_ENGINE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONLINE_LYRIC_ENGINE");

        public static string IDS_ONLINE_LYRIC_AUTOMATIC => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONLINE_LYRIC_AUTOMATIC");

        public static string IDS_ONLINE_LYRIC_AUTOMATIC_TOOLTIP => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONLINE_LYRIC_AUTOMATIC_TOOLTIP");

        public static string IDS_ONLINE_LYRIC_OPEN_SETTING => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONLINE_LYRIC_OPEN_SETTING");

        public static string IDS_CHANGE_SETTING => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CHANGE_SETTING");

        public static string IDS_FLIP_HORIZONTAL => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_FLIP_HORIZONTAL");

        public static string IDS_FLIP_VERTICAL => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_FLIP_VERTICAL");

        /// <summary>
        /// IDS_IMAGEEDIT_FLIPINGTASKNAME and IDS_FLIPING_TASK_UNFINISHED spell the flip stem the
        /// same way, and both literals keep that spelling as written.
        /// </summary>
        public static string IDS_IMAGEEDIT_FLIPINGTASKNAME => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMAGEEDIT_FLIPINGTASKNAME");

        public static string IDS_FLIPING_TASK_UNFINISHED => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_FLIPING_TASK_UNFINISHED");

        /// <summary>
        /// The batch-resize block running through IDS_OUTPUT_TO is the largest run of related keys.
        /// Each property still makes exactly one loader call with its own literal.
        /// </summary>
        public static string IDS_BATCH_RESIZE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BATCH_RESIZE");

        public static string IDS_RESIZE_SETTINGS => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_SETTINGS");

        public static string IDS_SCALE_TO => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SCALE_TO");

        public static string IDS_RESIZE_TO => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_TO");

        public static string IDS_RESIZE_TO_FIT => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_TO_FIT");

        public static string IDS_RESIZE_TO_FILL => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_TO_FILL");

        public static string IDS_RESIZE_WIDTH_AND_HEIGHT => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_WIDTH_AND_HEIGHT");

        public static string IDS_RESIZE_WIDTH => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_WIDTH");

        public static string IDS_RESIZE_HEIGHT => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_HEIGHT");

        public static string IDS_RESIZE_DIMENSION => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_DIMENSION");

        public static string IDS_RESIZE_PIXELS => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_PIXELS");

        public static string IDS_RESIZE_DONT_ENLARGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_DONT_ENLARGE");

        public static string IDS_OUTPUT_SETTINGS => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OUTPUT_SETTINGS");

        public static string IDS_FORMAT => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_FORMAT");

        public static string IDS_QUALITY => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_QUALITY");

        public static string IDS_SAVE_TO => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAVE_TO");

        public static string IDS_SAVE_OPTIONS => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAVE_OPTIONS");

        public static string IDS_METADATA => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_METADATA");

        public static string IDS_KEEP_ORIGINAL_METADATA => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_KEEP_ORIGINAL_METADATA");

        public static string IDS_SAME_AS_ORIGINAL => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAME_AS_ORIGINAL");

        /// <summary>
        /// The four quality-level keys are separate lookups, so one property in this run returning
        /// other text does not change what the rest return.
        /// </summary>
        public static string IDS_QUALITY_LOW => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_QUALITY_LOW");

        public static string IDS_QUALITY_MEDIUM => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_QUALITY_MEDIUM");

        /// <summary>
        /// This literal mixes case, ending in "High" while its neighbours are upper case
        /// throughout. It is passed as written, so the key must be kept in that exact form.
        /// </summary>
        public static string IDS_QUALITY_High => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_QUALITY_High");

        public static string IDS_QUALITY_MAXIMUM => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_QUALITY_MAXIMUM");

        public static string IDS_ORIGINAL_LOCATION => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ORIGINAL_LOCATION");

        public static string IDS_CHOOSE_FOLDER => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CHOOSE_FOLDER");

        /// <summary>
        /// The three save-option keys here, IDS_OVERWRITE, IDS_CREATE_UNIQUE_FILE and IDS_ASK_ME,
        /// are independent entries. The class holds no value for which option applies.
        /// </summary>
        public static string IDS_OVERWRITE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OVERWRITE");

        public static string IDS_CREATE_UNIQUE_FILE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CREATE_UNIQUE_FILE");

        public static string IDS_ASK_ME => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ASK_ME");

        public static string IDS_START_RESIZE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_START_RESIZE");

        /// <summary>
        /// The status keys from IDS_COMPLETED to IDS_RESIZE_SKIPPED are each loaded on demand. Code
        /// that shows a status line reads one property per update and gets a fresh loader result
        /// every time.
        /// </summary>
        public static string IDS_COMPLETED => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_COMPLETED");

        public static string IDS_RESIZING => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZING");

        public static string IDS_BATCH_RESIZE_FINISHED => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BATCH_RESIZE_FINISHED");

        public static string IDS_RESIZE_FAILED => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_FAILED");

        public static string IDS_RESIZE_CANCELED => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_CANCELED");

        public static string IDS_RESIZE_SKIPPED => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_SKIPPED");

        public static string IDS_RESIZE_LONG_EDGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_LONG_EDGE");

        public static string IDS_RESIZE_SHORT_EDGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RESIZE_SHORT_EDGE");

        public static string IDS_OUTPUT_TO => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OUTPUT_TO");

        /// <summary>
        /// The two command-line keys share the IDS_COMMANDLINE prefix, but they are looked up
        /// separately like every other entry.
        /// </summary>
        public static string IDS_COMMANDLINE_PLAYDVD => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_COMMANDLINE_PLAYDVD");

        public static string IDS_COMMANDLINE_PLAYCD => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_COMMANDLINE_PLAYCD");

        /// <summary>
        /// The playlist-import keys down to IDS_SAVE_PLAYLIST end the list. A new entry follows the
        /// same form: a property whose name matches the quoted key, plus a matching entry that the
        /// loader can resolve.
        /// </summary>
        public static string IDS_IMPORT_PLAYLIST => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_PLAYLIST");

        public static string IDS_ADD_PLAYLIST_FOLDER_MESSAGE => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADD_PLAYLIST_FOLDER_MESSAGE");

        public static string IDS_CHANGE_IMPORT_SETTING => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CHANGE_IMPORT_SETTING");

        public static string IDS_IMPORT_PLAYLIST_FILES_FAILED => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_IMPORT_PLAYLIST_FILES_FAILED");

        public static string IDS_SAVE_PLAYLIST => Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SAVE_PLAYLIST");
    }
}
