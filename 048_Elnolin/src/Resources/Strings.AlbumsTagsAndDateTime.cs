/*
 * Exposes localized UI text as static read-only properties, one per resource key, covering album
 * and watchlist prompts, marking, project and playlist actions, ripping, tag management and help,
 * slideshow details and date-time change dialogs. Every property works the same way: its getter
 * passes a fixed key string, identical to the property's own name, to
 * Elnolin.Sdk.Resources.StringLoader.LoadString and returns whatever that call gives back. The
 * class keeps no state and needs no setup or call order from this code. Which text a key yields,
 * and in which language, is decided inside the loader.
 */
namespace Elnolin.Resources {
    internal static partial class Strings {
        
        /// <summary>
        /// Nothing is cached in this class: each read of a property makes a fresh LoadString call,
        /// so two reads of the same property give whatever the loader returns at each moment. Any
        /// caching, fallback or handling of a key it does not know happens inside the loader, not
        /// here.
        /// </summary>
        public static string IDS_SERIAL_NUMBER_SETUP_UPGRADE {
            get {
                // The literal key and the property name are written separately. Renaming the
                // property leaves the lookup unchanged, but editing the literal points the
                // property at a different resource entry, so the two must be changed together to
                // stay aligned.
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SERIAL_NUMBER_SETUP_UPGRADE");
            }
        }
        
        /// <summary>
        /// UPGRADE and OLD are two independent keys. This class does not choose between them, so
        /// the calling code decides which setup message applies.
        /// </summary>
        public static string IDS_SERIAL_NUMBER_SETUP_OLD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SERIAL_NUMBER_SETUP_OLD");
            }
        }
        
        public static string IDS_DVD_SETTING_FRAME_RATE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DVD_SETTING_FRAME_RATE");
            }
        }
        
        /// <summary>
        /// GENERIC_1 and GENERIC_2 are separate lookups that return separate strings. Nothing here
        /// joins them or sets their order, so any combined message is assembled by whoever reads
        /// both properties.
        /// </summary>
        public static string IDS_DATABASE_RESET_ERROR_MESSAGE_GENERIC_1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATABASE_RESET_ERROR_MESSAGE_GENERIC_1");
            }
        }
        
        public static string IDS_DATABASE_RESET_ERROR_MESSAGE_GENERIC_2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATABASE_RESET_ERROR_MESSAGE_GENERIC_2");
            }
        }
        
        /// <summary>
        /// LOCAL, DEVICE and SYNC each have their own key, one per error case. Adding a new case
        /// means adding a new property with a matching resource entry, because no key is built from
        /// a variable.
        /// </summary>
        public static string IDS_DATABASE_RESET_ERROR_MESSAGE_LOCAL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATABASE_RESET_ERROR_MESSAGE_LOCAL");
            }
        }
        
        public static string IDS_DATABASE_RESET_ERROR_MESSAGE_DEVICE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATABASE_RESET_ERROR_MESSAGE_DEVICE");
            }
        }
        
        public static string IDS_DATABASE_RESET_ERROR_MESSAGE_SYNC {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATABASE_RESET_ERROR_MESSAGE_SYNC");
            }
        }
        
        public static string IDS_USE_LIBRARY_THUMBNAILS_FOR_SPLASH {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_USE_LIBRARY_THUMBNAILS_FOR_SPLASH");
            }
        }
        
        /// <summary>
        /// The tooltip text is a distinct entry with a _TOOLTIP suffix rather than being derived
        /// from the label above it, so the label and the tooltip can be changed independently.
        /// </summary>
        public static string IDS_USE_LIBRARY_THUMBNAILS_FOR_SPLASH_TOOLTIP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_USE_LIBRARY_THUMBNAILS_FOR_SPLASH_TOOLTIP");
            }
        }
        
        /// <summary>
        /// From here on, many album properties have a parallel watchlist property. Each partner is
        /// a separate key and a separate loader call, so editing one text never changes its
        /// counterpart.
        /// </summary>
        public static string IDS_ALBUM_ENTER_NAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_ENTER_NAME");
            }
        }
        
        public static string IDS_WATCHLIST_ENTER_NAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_WATCHLIST_ENTER_NAME");
            }
        }
        
        /// <summary>
        /// The four description properties differ only in their key suffix. The media type is fixed
        /// in each key, not passed as an argument, so supporting another type requires another
        /// property.
        /// </summary>
        public static string IDS_ALBUM_DESCRIPTION_PHOTOS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_DESCRIPTION_PHOTOS");
            }
        }
        
        public static string IDS_ALBUM_DESCRIPTION_VIDEOS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_DESCRIPTION_VIDEOS");
            }
        }
        
        public static string IDS_ALBUM_DESCRIPTION_MOVIES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_DESCRIPTION_MOVIES");
            }
        }
        
        public static string IDS_ALBUM_DESCRIPTION_TVSHOWS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_DESCRIPTION_TVSHOWS");
            }
        }
        
        public static string IDS_ALBUM_THIS_EXIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_THIS_EXIST");
            }
        }
        
        public static string IDS_WATCHLIST_THIS_EXIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_WATCHLIST_THIS_EXIST");
            }
        }
        
        public static string IDS_ALBUM_NO_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_NO_ALBUM");
            }
        }
        
        public static string IDS_ALBUM_NO_WATCHLIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_NO_WATCHLIST");
            }
        }
        
        /// <summary>
        /// The key must match the resource entry character for character, so it is kept exactly as
        /// written here, and the same holds for PROMPT2 further down. Changing the spelling in only
        /// one of the two places would make the property name a different entry.
        /// </summary>
        public static string IDS_ALBUM_NO_ALBUMP_PROMPT1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_NO_ALBUMP_PROMPT1");
            }
        }
        
        public static string IDS_ALBUM_NO_WATCHLIST_PROMPT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_NO_WATCHLIST_PROMPT");
            }
        }
        
        public static string IDS_ALBUM_NO_ALBUMP_PROMPT2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_NO_ALBUMP_PROMPT2");
            }
        }
        
        public static string IDS_ALBUM_REMOVE_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_REMOVE_ALBUM");
            }
        }
        
        public static string IDS_ALBUM_PERMANENTLY_DELETE_PROMPT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_PERMANENTLY_DELETE_PROMPT");
            }
        }
        
        public static string IDS_WATCHLIST_PERMANENTLY_DELETE_PROMPT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_WATCHLIST_PERMANENTLY_DELETE_PROMPT");
            }
        }
        
        public static string IDS_ALBUM_REMOVE_ITEM_FROM_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_REMOVE_ITEM_FROM_ALBUM");
            }
        }
        
        public static string IDS_ALBUM_REMOVE_ITEM_FROM_WATCHLIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_REMOVE_ITEM_FROM_WATCHLIST");
            }
        }
        
        public static string IDS_ALBUM_CREATE_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_CREATE_ALBUM");
            }
        }
        
        public static string IDS_ALBUM_CREATE_WATCHLIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_CREATE_WATCHLIST");
            }
        }
        
        /// <summary>
        /// DONT_CREATE, WITH_CUSTOM_NAME and WITH_AUTO_NAME are three alternative texts with
        /// separate keys. Which option is shown and in what order is decided outside this class.
        /// </summary>
        public static string IDS_ALBUM_DONT_CREATE_ALBUM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_DONT_CREATE_ALBUM");
            }
        }
        
        public static string IDS_ALBUM_CREATE_ALBUM_WITH_CUSTOM_NAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_CREATE_ALBUM_WITH_CUSTOM_NAME");
            }
        }
        
        public static string IDS_ALBUM_CREATE_ALBUM_WITH_AUTO_NAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_CREATE_ALBUM_WITH_AUTO_NAME");
            }
        }
        
        public static string IDS_ALBUM_DISABLED_TOOLTIP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALBUM_DISABLED_TOOLTIP");
            }
        }
        
        public static string IDS_WATCHLIST_DISABLED_TOOLTIP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_WATCHLIST_DISABLED_TOOLTIP");
            }
        }
        
        /// <summary>
        /// MARKED_COUNT, MARKED_ITEM and MARKED_ITEMS are returned exactly as loaded. No count is
        /// inserted and no singular or plural form is chosen here, so the caller must pick the
        /// property and fill in any number itself.
        /// </summary>
        public static string IDS_MARKED_COUNT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MARKED_COUNT");
            }
        }
        
        public static string IDS_MARKED_ITEM {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MARKED_ITEM");
            }
        }
        
        public static string IDS_MARKED_ITEMS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_MARKED_ITEMS");
            }
        }
        
        public static string IDS_REMOVE_ALL_MARKERS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_REMOVE_ALL_MARKERS");
            }
        }
        
        public static string IDS_THERE_ARE_NO_ITEMS_MARKED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_THERE_ARE_NO_ITEMS_MARKED");
            }
        }
        
        /// <summary>
        /// This key is spelled as it stands and has to stay identical to the resource entry. The
        /// property name repeats that spelling so both remain aligned.
        /// </summary>
        public static string IDS_THERE_ARE_NO_ITEMS_MARKED_PTOMPT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_THERE_ARE_NO_ITEMS_MARKED_PTOMPT");
            }
        }
        
        public static string IDS_BUTTON_SHARE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BUTTON_SHARE");
            }
        }
        
        /// <summary>
        /// Both slideshow edit entries return raw loaded text. The product names in the keys are
        /// part of the key strings only, and this class attaches no behavior to them.
        /// </summary>
        public static string IDS_EDIT_SLIDESHOW_WITH_ELLEMEX_VIDEO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EDIT_SLIDESHOW_WITH_ELLEMEX_VIDEO");
            }
        }
        
        public static string IDS_EDIT_SLIDESHOW_WITH_SELLEVAN {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EDIT_SLIDESHOW_WITH_SELLEVAN");
            }
        }
        
        public static string IDS_BUTTON_EDIT_PROJECT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BUTTON_EDIT_PROJECT");
            }
        }
        
        public static string IDS_DELETE_PROJECT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE_PROJECT");
            }
        }
        
        /// <summary>
        /// DELETE_PROJECT and DELETE_PROJECTS are independent keys. Choosing the singular or the
        /// plural one by selection size is left to the caller, as with the marked-item pair above.
        /// </summary>
        public static string IDS_DELETE_PROJECTS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE_PROJECTS");
            }
        }
        
        public static string IDS_RENAME_PROJECT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RENAME_PROJECT");
            }
        }
        
        public static string IDS_ENCODE_SONGS_WITH_ELLEMEX_RECODE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ENCODE_SONGS_WITH_ELLEMEX_RECODE");
            }
        }
        
        public static string IDS_GET_SONG_INFORMATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_GET_SONG_INFORMATION");
            }
        }
        
        public static string IDS_EDIT_SONG_INFORMATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_EDIT_SONG_INFORMATION");
            }
        }
        
        /// <summary>
        /// DELETE_FILE_S is one key, not a pair, so it returns a single text whatever the number of
        /// files involved.
        /// </summary>
        public static string IDS_DELETE_FILE_S {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE_FILE_S");
            }
        }
        
        public static string IDS_CREATE_NEW_PLAYLIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_CREATE_NEW_PLAYLIST");
            }
        }
        
        public static string IDS_DELETE_SMART_PLAYLIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE_SMART_PLAYLIST");
            }
        }
        
        public static string IDS_ADD_TO_PLAYLIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ADD_TO_PLAYLIST");
            }
        }
        
        public static string IDS_REMOVE_FROM_PLAYLIST {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_REMOVE_FROM_PLAYLIST");
            }
        }
        
        /// <summary>
        /// The ONE_ properties are fixed entries each. Nothing in their getters depends on how many
        /// items are selected, and any pluralizing is done elsewhere.
        /// </summary>
        public static string IDS_ONE_PHOTO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONE_PHOTO");
            }
        }
        
        public static string IDS_PUBLISH_BURN {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PUBLISH_BURN");
            }
        }
        
        public static string IDS_ONE_SLIDESHOW {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONE_SLIDESHOW");
            }
        }
        
        public static string IDS_ONE_VIDEO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ONE_VIDEO");
            }
        }
        
        public static string IDS_RIP_CD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RIP_CD");
            }
        }
        
        /// <summary>
        /// RIP_TRACK and RIP_TRACKS follow the same singular and plural split, as two separate
        /// loader calls chosen by the caller.
        /// </summary>
        public static string IDS_RIP_TRACK {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RIP_TRACK");
            }
        }
        
        public static string IDS_RIP_TRACKS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RIP_TRACKS");
            }
        }
        
        public static string IDS_RIP_DVD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_RIP_DVD");
            }
        }
        
        /// <summary>
        /// The DVD tooltip has its own key, separate from IDS_RIP_DVD, so the button label and its
        /// tooltip can diverge.
        /// </summary>
        public static string IDS_TOOLTIP_RIP_DVD {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TOOLTIP_RIP_DVD");
            }
        }
        
        public static string IDS_OPEN {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_OPEN");
            }
        }
        
        public static string IDS_DELETE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DELETE");
            }
        }
        
        /// <summary>
        /// Tag-related entries start here. Like the rest, each is an independent lookup, and no
        /// shared prefix or grouping is used by the code to load them together.
        /// </summary>
        public static string IDS_TAGS_NOT_AVAILABLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_NOT_AVAILABLE");
            }
        }
        
        public static string IDS_TAGS_CREATION_INSTRUCTION1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_CREATION_INSTRUCTION1");
            }
        }
        
        public static string IDS_TAGS_CREATION_INSTRUCTION2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_CREATION_INSTRUCTION2");
            }
        }
        
        public static string IDS_TAGS_FILTERING_INSTRUCTION1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_FILTERING_INSTRUCTION1");
            }
        }
        
        public static string IDS_TAGS_FOLDER_TAG_MANAGER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_FOLDER_TAG_MANAGER");
            }
        }
        
        public static string IDS_TAGS_SHOW_FEWER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_SHOW_FEWER");
            }
        }
        
        public static string IDS_TAGS_SHOW_ALL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_SHOW_ALL");
            }
        }
        
        public static string IDS_TAGS_MANAGER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_MANAGER");
            }
        }
        
        public static string IDS_TAGS_YOUR_FOLDERS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_YOUR_FOLDERS");
            }
        }
        
        public static string IDS_TAGS_ASSIGNED_TAGS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_ASSIGNED_TAGS");
            }
        }
        
        public static string IDS_TAGS_ADD_TAG {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_ADD_TAG");
            }
        }
        
        public static string IDS_TAGS_PHOTO_VIDEO_PREVIEW {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_PHOTO_VIDEO_PREVIEW");
            }
        }
        
        public static string IDS_TAGS_TAG_NAME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_TAG_NAME");
            }
        }
        
        public static string IDS_TAGS_CLEAR_SELECTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_CLEAR_SELECTION");
            }
        }
        
        public static string IDS_TAGS_EDIT_TAGS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_EDIT_TAGS");
            }
        }
        
        public static string IDS_TAGS_FROM_SEARCH {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_FROM_SEARCH");
            }
        }
        
        public static string IDS_TAGS_IN_SEARCH_RESULTS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_IN_SEARCH_RESULTS");
            }
        }
        
        public static string IDS_TAGS_FROM_SEARCH_RESULTS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_FROM_SEARCH_RESULTS");
            }
        }
        
        /// <summary>
        /// The include and exclude tooltips are two keys. The class does not know which filter
        /// state is active, so the caller picks the matching property.
        /// </summary>
        public static string IDS_TAGS_TO_INCLUDE_TOOLTIP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_TO_INCLUDE_TOOLTIP");
            }
        }
        
        public static string IDS_TAGS_TO_EXCLUDE_TOOLTIP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_TO_EXCLUDE_TOOLTIP");
            }
        }
        
        public static string IDS_TAGS_PREVIEW {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_PREVIEW");
            }
        }
        
        public static string IDS_TAGS_HELP {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP");
            }
        }
        
        public static string IDS_TAGS_RESULTS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_RESULTS");
            }
        }
        
        /// <summary>
        /// CONTAINT is part of the literal key and must stay exactly as written, as for the
        /// NOT_CONTAINT and ALL_ITEMS_CONTAINT_TO keys below. A change to the property name alone
        /// would not alter the lookup.
        /// </summary>
        public static string IDS_TAGS_ALL_CONTAINT_ITEMS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_ALL_CONTAINT_ITEMS");
            }
        }
        
        public static string IDS_TAGS_ALL_ITEMS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_ALL_ITEMS");
            }
        }
        
        public static string IDS_TAGS_AND {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_AND");
            }
        }
        
        public static string IDS_TAGS_NOT_CONTAINT_ITEMS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_NOT_CONTAINT_ITEMS");
            }
        }
        
        public static string IDS_TAGS_RESET_ALL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_RESET_ALL");
            }
        }
        
        public static string IDS_TAGS_CREATE_TAGS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_CREATE_TAGS");
            }
        }
        
        /// <summary>
        /// ONLY and INCLUDING_SUBFOLDERS, and the ONLY and ALL pairs for delete and rename that
        /// follow, are separate texts per scope. The scope itself is not passed in, so each variant
        /// needs its own property.
        /// </summary>
        public static string IDS_TAGS_ASSIGN_ONLY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_ASSIGN_ONLY");
            }
        }
        
        public static string IDS_TAGS_ASSIGN_INCLUDING_SUBFOLDERS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_ASSIGN_INCLUDING_SUBFOLDERS");
            }
        }
        
        public static string IDS_TAGS_DELETE_ONLY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_DELETE_ONLY");
            }
        }
        
        public static string IDS_TAGS_DELETE_ALL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_DELETE_ALL");
            }
        }
        
        public static string IDS_TAGS_RENAME_ONLY {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_RENAME_ONLY");
            }
        }
        
        public static string IDS_TAGS_RENAME_ALL {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_RENAME_ALL");
            }
        }
        
        public static string IDS_TAGS_MANAGER_DIALOG_DES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_MANAGER_DIALOG_DES");
            }
        }
        
        public static string IDS_TAGS_EMPTY_FOLDER {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_EMPTY_FOLDER");
            }
        }
        
        public static string IDS_TAGS_EMPTY_FOLDER_AND_SUBFOLDERS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_EMPTY_FOLDER_AND_SUBFOLDERS");
            }
        }
        
        /// <summary>
        /// HELP_HEADER1 to HELP_HEADER4 are four fixed keys. No accessor builds a key from an
        /// index, so adding a fifth header means adding a fifth property and resource entry.
        /// </summary>
        public static string IDS_TAGS_HELP_HEADER1 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_HEADER1");
            }
        }
        
        public static string IDS_TAGS_HELP_HEADER2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_HEADER2");
            }
        }
        
        public static string IDS_TAGS_HELP_HEADER3 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_HEADER3");
            }
        }
        
        public static string IDS_TAGS_HELP_HEADER4 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_HEADER4");
            }
        }
        
        public static string IDS_TAGS_HELP_TEXT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_TEXT");
            }
        }
        
        /// <summary>
        /// HELP_TEXT11, 12 and 13 sit beside HELP_TEXT2, 3 and 4 as unrelated literal keys. The
        /// digits carry no numeric meaning in code, and reading them in sequence is the caller's
        /// job.
        /// </summary>
        public static string IDS_TAGS_HELP_TEXT11 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_TEXT11");
            }
        }
        
        public static string IDS_TAGS_HELP_TEXT12 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_TEXT12");
            }
        }
        
        public static string IDS_TAGS_HELP_TEXT13 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_TEXT13");
            }
        }
        
        public static string IDS_TAGS_HELP_TEXT2 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_TEXT2");
            }
        }
        
        public static string IDS_TAGS_HELP_TEXT3 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_TEXT3");
            }
        }
        
        public static string IDS_TAGS_HELP_TEXT4 {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_HELP_TEXT4");
            }
        }
        
        /// <summary>
        /// The returned text is only a message. No length check or limit is applied by this
        /// property, and any limit on tag names is enforced elsewhere.
        /// </summary>
        public static string IDS_TAGS_NAME_LIMITED {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_TAGS_NAME_LIMITED");
            }
        }
        
        public static string IDS_ALL_ITEMS_CONTAINT_TO {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ALL_ITEMS_CONTAINT_TO");
            }
        }
        
        public static string IDS_BETTER_STAR {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_BETTER_STAR");
            }
        }
        
        public static string IDS_SELECT_TAG_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SELECT_TAG_TITLE");
            }
        }
        
        public static string IDS_SLIDESHOW_DETAILS_TITLE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_DETAILS_TITLE");
            }
        }
        
        public static string IDS_SLIDESHOW_DETAILS_SLIDE_DURATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_DETAILS_SLIDE_DURATION");
            }
        }
        
        /// <summary>
        /// The text is returned unchanged. Any seconds value the caller wants to show is not
        /// inserted here, so formatting happens after the property is read.
        /// </summary>
        public static string IDS_SLIDESHOW_DETAILS_X_SECONDS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_DETAILS_X_SECONDS");
            }
        }
        
        public static string IDS_SLIDESHOW_DETAILS_TOTAL_DURATION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_DETAILS_TOTAL_DURATION");
            }
        }
        
        public static string IDS_SLIDESHOW_DETAILS_ITEMS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_DETAILS_ITEMS");
            }
        }
        
        /// <summary>
        /// The slide, photo and video count labels are three keys. Each returns label text only,
        /// and the counts themselves come from the calling code.
        /// </summary>
        public static string IDS_SLIDESHOW_NUMBER_OF_SLIDES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_NUMBER_OF_SLIDES");
            }
        }
        
        public static string IDS_SLIDESHOW_NUMBER_OF_PHOTOS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_NUMBER_OF_PHOTOS");
            }
        }
        
        public static string IDS_SLIDESHOW_NUMBER_OF_VIDEOS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_NUMBER_OF_VIDEOS");
            }
        }
        
        public static string IDS_SLIDESHOW_THEME {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_THEME");
            }
        }
        
        /// <summary>
        /// The key ends in LABELE and has to match the resource entry exactly as spelled. It is a
        /// separate entry from IDS_SLIDESHOW_THEME just above.
        /// </summary>
        public static string IDS_SLIDESHOW_THEME_LABELE {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_THEME_LABELE");
            }
        }
        
        public static string IDS_SLIDESHOW_SLIDESHOWS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SLIDESHOW_SLIDESHOWS");
            }
        }
        
        public static string IDS_PHOTOBOOK_PHOTOBOOKS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PHOTOBOOK_PHOTOBOOKS");
            }
        }
        
        /// <summary>
        /// The date-time change entries come in single-selection and multiple-selection versions
        /// with distinct keys. The caller chooses the version according to its selection size,
        /// since nothing here inspects a selection.
        /// </summary>
        public static string IDS_DATE_TIME_CHANGE_TITLE_SINGLE_SELECTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_TITLE_SINGLE_SELECTION");
            }
        }
        
        public static string IDS_DATE_TIME_CHANGE_TITLE_MULTIPLE_SELECTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_TITLE_MULTIPLE_SELECTION");
            }
        }
        
        public static string IDS_DATE_TIME_CHANGE_THUMBNAIL_PROMPT_SINGLE_SELECTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_THUMBNAIL_PROMPT_SINGLE_SELECTION");
            }
        }
        
        public static string IDS_DATE_TIME_CHANGE_THUMBNAIL_PROMPT_MULTIPLE_SELECTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_THUMBNAIL_PROMPT_MULTIPLE_SELECTION");
            }
        }
        
        public static string IDS_DATE_TIME_CHANGE_ORIGINAL_PROMPT {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_ORIGINAL_PROMPT");
            }
        }
        
        public static string IDS_DATE_TIME_CHANGE_PROMPT_SINGLE_SELECTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_PROMPT_SINGLE_SELECTION");
            }
        }
        
        public static string IDS_DATE_TIME_CHANGE_PROMPT_MULTIPLE_SELECTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_PROMPT_MULTIPLE_SELECTION");
            }
        }
        
        /// <summary>
        /// SELECTION and SELECTIONS are two keys, so the singular or plural prompt is again chosen
        /// by the reader of the property.
        /// </summary>
        public static string IDS_DATE_TIME_CHANGE_DIFFERENCE_PROMPT_SELECTION {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_DIFFERENCE_PROMPT_SELECTION");
            }
        }
        
        public static string IDS_DATE_TIME_CHANGE_DIFFERENCE_PROMPT_SELECTIONS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_DIFFERENCE_PROMPT_SELECTIONS");
            }
        }
        
        /// <summary>
        /// Each time unit, from years down to seconds, is its own entry. Showing a difference such
        /// as 2 days and 3 hours therefore reads two properties,
        /// IDS_DATE_TIME_CHANGE_DIFFERENCE_DAYS and IDS_DATE_TIME_CHANGE_DIFFERENCE_HOURS, which
        /// makes two loader calls, and the numbers are combined with the texts outside this class.
        /// </summary>
        public static string IDS_DATE_TIME_CHANGE_DIFFERENCE_YEARS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_DIFFERENCE_YEARS");
            }
        }
        
        public static string IDS_DATE_TIME_CHANGE_DIFFERENCE_DAYS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_DIFFERENCE_DAYS");
            }
        }
        
        public static string IDS_DATE_TIME_CHANGE_DIFFERENCE_HOURS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_DIFFERENCE_HOURS");
            }
        }
        
        public static string IDS_DATE_TIME_CHANGE_DIFFERENCE_MINUTES {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_DIFFERENCE_MINUTES");
            }
        }
        
        /// <summary>
        /// This is the last unit entry and follows the same pattern. A new unit would need another
        /// property whose name and literal key match a resource entry exactly.
        /// </summary>
        public static string IDS_DATE_TIME_CHANGE_DIFFERENCE_SECONDS {
            get {
                return Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATE_TIME_CHANGE_DIFFERENCE_SECONDS");
            }
        }
    }
}
