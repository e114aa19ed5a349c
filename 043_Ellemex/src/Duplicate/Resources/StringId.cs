/*
 * Declares a flat set of named string keys, each a const string whose value is exactly its own
 * identifier, so other code can write StringId.IDS_OK instead of the literal "IDS_OK" and a
 * mistyped key fails to compile. The class holds no state, no methods and no mapping between keys.
 * Every constant stands alone, and neither declaration order nor region grouping changes any
 * value.
 */
namespace Ellemex.Duplicate.Resources
{
    /// <summary>
    /// Because the class is static it cannot be instantiated and serves only as a container for its
    /// constants. Because it is internal, the keys are reachable by name only from code in the same
    /// assembly. Each member is const, so the C# compiler copies the literal into every place that
    /// uses it, and a using site holds the string itself rather than a link back to this field.
    /// </summary>
    internal static class StringId
    {
        /// <summary>
        /// Every entry below keeps one convention: the value is the identifier spelled identically,
        /// character for character. A new key should follow it, for example IDS_FOO = "IDS_FOO". If
        /// name and value ever differ, code reading the name would pass a string other than the one
        /// it shows, and a text search for the key would no longer land on its constant.
        /// </summary>
        public const string IDS_APP_NAME = "IDS_APP_NAME";
        /// <summary>
        /// Every key here is made only of uppercase letters, digits and underscores. Ordinary .NET
        /// string equality is ordinal and case-sensitive, so "IDS_OK" and "ids_ok" count as two
        /// different values.
        /// </summary>
        public const string IDS_MESSAGE_ALREADY_RUNNING_INSTANCE = "IDS_MESSAGE_ALREADY_RUNNING_INSTANCE";
        public const string IDS_OK = "IDS_OK";
        public const string IDS_MENU_OPTIONS = "IDS_MENU_OPTIONS";
        public const string IDS_MENU_HELP = "IDS_MENU_HELP";
        public const string IDS_MENU_HELP_TOPICS = "IDS_MENU_HELP_TOPICS";
        public const string IDS_MENU_ABOUT_DUPLICATE = "IDS_MENU_ABOUT_DUPLICATE";
        public const string IDS_NEXT = "IDS_NEXT";
        public const string IDS_BACK = "IDS_BACK";
        public const string IDS_HOME_VIEW_TITLE = "IDS_HOME_VIEW_TITLE";
        /// <summary>
        /// Short keys such as IDS_ADD, IDS_OK and IDS_NEXT are whole values in their own right.
        /// They are not prefixes of longer keys like IDS_ADD_TO_BE_CLEANED, and nothing in the
        /// class combines or splits keys.
        /// </summary>
        public const string IDS_ADD = "IDS_ADD";
        public const string IDS_CLEANED_DUPLICATE_IMAGE = "IDS_CLEANED_DUPLICATE_IMAGE";
        public const string IDS_FINDING_SIMILAR = "IDS_FINDING_SIMILAR";
        public const string IDS_DUPLICATE_IMAGES = "IDS_DUPLICATE_IMAGES";
        public const string IDS_PHOTOS = "IDS_PHOTOS";
        public const string IDS_RECOMMENDED_TO_KEEP = "IDS_RECOMMENDED_TO_KEEP";
        public const string IDS_RECOMMENDED_TO_DELETE = "IDS_RECOMMENDED_TO_DELETE";

        /// <summary>
        /// Blank lines between groups, like the #region directives further down, are layout only.
        /// They change nothing in the compiled class and nothing about which string a constant
        /// holds.
        /// </summary>
        public const string IDS_NO_ADD_FOLDER = "IDS_NO_ADD_FOLDER";
        public const string IDS_FOLDER_TO_BE_CLEANED = "IDS_FOLDER_TO_BE_CLEANED";

        /// <summary>
        /// Each identifier may be declared only once in the class, so a second IDS_SELECT_FOLDERS
        /// anywhere below would be a compile error. That also keeps values unique, since value
        /// always equals name.
        /// </summary>
        public const string IDS_SELECT_FOLDERS = "IDS_SELECT_FOLDERS";
        public const string IDS_VIEW_AND_CHECK_RESULT = "IDS_VIEW_AND_CHECK_RESULT";

        public const string IDS_DETAIL_VIEW_BUTTON = "IDS_DETAIL_VIEW_BUTTON";
        /// <summary>
        /// IDS_TOTAL_SUMMARY_INFO is a single key. The later region labelled
        /// IDS_TOTAL_SUMMARY_INFO_DETAIL shares only part of its text, and region labels are never
        /// compared with constant values.
        /// </summary>
        public const string IDS_TOTAL_SUMMARY_INFO = "IDS_TOTAL_SUMMARY_INFO";



        #region IDS_PROGRESS_DIALOG
        /// <summary>
        /// #region labels are editor folding markers that the compiler ignores. A constant placed
        /// under one label, such as this tip key inside IDS_PROGRESS_DIALOG, is used no differently
        /// from any other, and moving constants between regions does not change what callers
        /// receive.
        /// </summary>
        public const string IDS_ALL_MARKED_REMOVE_TIP = "IDS_ALL_MARKED_REMOVE_TIP";
        public const string IDS_PROGRESS_DIALOG_COMPUTING = "IDS_PROGRESS_DIALOG_COMPUTING";
        public const string IDS_PROGRESS_DIALOG_BASE_NUM = "IDS_PROGRESS_DIALOG_BASE_NUM";
        public const string IDS_PROGRESSDIALOG_FOUND = "IDS_PROGRESSDIALOG_FOUND";

        /// <summary>
        /// Suffixes such as MESSAGE1 or _1 are part of the key text itself. The class never derives
        /// one key from another, so IDS_ALL_MARKED_FOLDER_REMOVE_MESSAGE1 is a complete, separate
        /// string, just as IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1 further down is.
        /// </summary>
        public const string IDS_ALL_MARKED_FOLDER_REMOVE_MESSAGE1 = "IDS_ALL_MARKED_FOLDER_REMOVE_MESSAGE1";
        public const string IDS_REMOVE_IMAGES_DLG_TITLE = "IDS_REMOVE_IMAGES_DLG_TITLE";
        /// <summary>
        /// IDS_REMOVE_DUPLICATE_PROGRESS and IDS_REMOVE_DUPLICATE_PROGRESS_1, declared much later,
        /// are two distinct values. Editing one leaves the other untouched.
        /// </summary>
        public const string IDS_REMOVE_DUPLICATE_PROGRESS = "IDS_REMOVE_DUPLICATE_PROGRESS";

        public const string IDS_DUPLICATE_FOLDERS = "IDS_DUPLICATE_FOLDERS";
        public const string IDS_FOLDERS = "IDS_FOLDERS";
        public const string IDS_FILE_COUNT_IN_FOLDER = "IDS_FILE_COUNT_IN_FOLDER";
        public const string IDS_PROGRESS_DIALOG_PREPARING = "IDS_PROGRESS_DIALOG_PREPARING";
        #endregion

        #region IDS_SUMMARY_VIEW

        /// <summary>
        /// Because these are compile-time constants, any key can appear in a switch case label, a
        /// default parameter value or an attribute argument, none of which accept a static readonly
        /// field.
        /// </summary>
        public const string IDS_SUMMARY_VIEW_REMOVE_DUPLICATE_IMAGES = "IDS_SUMMARY_VIEW_REMOVE_DUPLICATE_IMAGES";
        public const string IDS_SUMMARY_VIEW_REMOVE_SIMILAR_IMAGES = "IDS_SUMMARY_VIEW_REMOVE_SIMILAR_IMAGES";
        public const string IDS_SUMMARY_VIEW_REMOVE_RECYCLE_BIN = "IDS_SUMMARY_VIEW_REMOVE_RECYCLE_BIN";
        public const string IDS_FILES = "IDS_FILES";
        public const string IDS_SUMMARY_VIEW_KEPT_IMAGES = "IDS_SUMMARY_VIEW_KEPT_IMAGES";
        public const string IDS_SUMMARY_VIEW_REMAINING_EXACT_DUPLICATES = "IDS_SUMMARY_VIEW_REMAINING_EXACT_DUPLICATES";
        public const string IDS_SUMMARY_VIEW_REMOVED_IMAGES = "IDS_SUMMARY_VIEW_REMOVED_IMAGES";
        public const string IDS_SUMMARY_VIEW_KEPT_SIMILAR_IMAGES = "IDS_SUMMARY_VIEW_KEPT_SIMILAR_IMAGES";
        public const string IDS_SUMMARY_VIEW_REMAINING_SIMILAR_IMAGES = "IDS_SUMMARY_VIEW_REMAINING_SIMILAR_IMAGES";
        /// <summary>
        /// The string compared is exactly this identifier's text as written. A key spelled any
        /// other way, even by one letter, is a different value.
        /// </summary>
        public const string IDS_SUMMARY_VIEW_RMOVED_SIMILAR_IMAGES = "IDS_SUMMARY_VIEW_RMOVED_SIMILAR_IMAGES";
        #endregion IDS_SUMMARY_VIEW

        /// <summary>
        /// Keys outside any region, like these two, behave exactly like region members. The class
        /// offers no grouping that code could query at run time.
        /// </summary>
        public const string IDS_CHECK = "IDS_CHECK";
        public const string IDS_GENERATE_THUMBNAIL = "IDS_GENERATE_THUMBNAIL";

        public const string IDS_FIND_DUPLICATE_FOLDER = "IDS_FIND_DUPLICATE_FOLDER";
        public const string IDS_FIND_DUPLICATE_IMAGES = "IDS_FIND_DUPLICATE_IMAGES";




        #region IDS_IMAGE_DETAIL
        /// <summary>
        /// The file-detail keys are independent literals. Adding a detail field means adding its
        /// own constant, because nothing in the class enumerates this group.
        /// </summary>
        public const string IDS_FILE_LOCATION = "IDS_FILE_LOCATION";
        public const string IDS_FILE_SIZE = "IDS_FILE_SIZE";
        public const string IDS_FILE_DATE_TAKEN = "IDS_FILE_DATE_TAKEN";
        public const string IDS_FILE_DATE_MODIFIED = "IDS_FILE_DATE_MODIFIED";
        public const string IDS_FILE_RESOLUTION = "IDS_FILE_RESOLUTION";
        public const string IDS_FILE_DATE_CREATED = "IDS_FILE_DATE_CREATED";
        #endregion

        #region  IDS_OPTION_GENERAL
        /// <summary>
        /// IDS_FILE, IDS_FILES and IDS_FILE_PATH are three separate values. A key that starts with
        /// another key's text is not related to it in any way the compiler or the class tracks.
        /// </summary>
        public const string IDS_FILE = "IDS_FILE";
        public const string IDS_SAVE_TEMPORARY_TO = "IDS_SAVE_TEMPORARY_TO";
        public const string IDS_GENERAL = "IDS_GENERAL";
        public const string IDS_BROWSE_BUTTON = "IDS_BROWSE_BUTTON";
        #endregion

        #region IDS_OPTION_ADDFOLDER
        /// <summary>
        /// IDS_OPTION_SELECT_FOLDERS is a different key from IDS_SELECT_FOLDERS declared earlier.
        /// Each identifier yields only its own text.
        /// </summary>
        public const string IDS_OPTION_SELECT_FOLDERS = "IDS_OPTION_SELECT_FOLDERS";
        public const string IDS_OPTION_SHOW_NETWORKDRIVE = "IDS_OPTION_SHOW_NETWORKDRIVE";
        public const string IDS_OPTION_SHOW_NETWORK = "IDS_OPTION_SHOW_NETWORK";
        /// <summary>
        /// IDS_CANCEL is declared once, inside this region, and that single value serves every
        /// reference to the constant, whatever region or dialog the caller belongs to.
        /// </summary>
        public const string IDS_CANCEL = "IDS_CANCEL";
        #endregion IDS_OPTION_ADDFOLDER

        #region  IDS_HOME_VIEW
        /// <summary>
        /// The numbered tooltip keys differ only in their final digit. Code that wants the second
        /// one must name IDS_INDICATOR_TOOLTIP2 directly.
        /// </summary>
        public const string IDS_INDICATOR_TOOLTIP1 = "IDS_INDICATOR_TOOLTIP1";
        public const string IDS_INDICATOR_TOOLTIP2 = "IDS_INDICATOR_TOOLTIP2";

        public const string IDS_NEVER_SHOW_MESSAGE_AGAIN = "IDS_NEVER_SHOW_MESSAGE_AGAIN";
        public const string IDS_YES = "IDS_YES";
        public const string IDS_NO = "IDS_NO";
        /// <summary>
        /// The five numbered warning keys differ only in their last digit. There is no method here
        /// that takes 3 and returns IDS_FOLDER_ADD_WARNING_3, so code must name the constant it
        /// needs.
        /// </summary>
        public const string IDS_FOLDER_ADD_WARNING_1 = "IDS_FOLDER_ADD_WARNING_1";
        public const string IDS_FOLDER_ADD_WARNING_2 = "IDS_FOLDER_ADD_WARNING_2";
        public const string IDS_FOLDER_ADD_WARNING_3 = "IDS_FOLDER_ADD_WARNING_3";
        public const string IDS_FOLDER_ADD_WARNING_4 = "IDS_FOLDER_ADD_WARNING_4";
        public const string IDS_FOLDER_ADD_WARNING_5 = "IDS_FOLDER_ADD_WARNING_5";
        #endregion

        #region IDS_TO_BE_DELETE_PICTURE
        /// <summary>
        /// These keys are grouped only by the region label. IDS_TODELETE_AUDIO_TITLE and
        /// IDS_TODELETE_VIDEO_TITLE, declared later, are separate strings and are not variants
        /// generated from this one.
        /// </summary>
        public const string IDS_TODELETE_TITLE = "IDS_TODELETE_TITLE";
        public const string IDS_RESTORE_MENUITEM = "IDS_RESTORE_MENUITEM";
        public const string IDS_DELETE_MENUITEM = "IDS_DELETE_MENUITEM";
        public const string IDS_DELETE_TOTAL_MESSAGE = "IDS_DELETE_TOTAL_MESSAGE";
        public const string IDS_DELETE_SELECT_MESSAGE = "IDS_DELETE_SELECT_MESSAGE";
        public const string IDS_ADD_TO_BE_CLEANED = "IDS_ADD_TO_BE_CLEANED";
        public const string IDS_FINISH = "IDS_FINISH";
        #endregion

        #region IDS_REMOVE_DUPLICATE
        /// <summary>
        /// Each key in this group is a standalone literal. Renaming one identifier without also
        /// changing its value would break the name-equals-value convention the whole class keeps.
        /// </summary>
        public const string IDS_CHECK_FOLDER_STRUCTURE = "IDS_CHECK_FOLDER_STRUCTURE";
        public const string IDS_REMOVE_ITEMS_WARNING = "IDS_REMOVE_ITEMS_WARNING";
        public const string IDS_NO_DUPLICATE_IMAGE_FOUND = "IDS_NO_DUPLICATE_IMAGE_FOUND";
        public const string IDS_DUP_RESULT_WILL_BE_CANCELED = "IDS_DUP_RESULT_WILL_BE_CANCELED";
        public const string IDS_DUP_HANDOVER_FOLDERS_BE_LOST = "IDS_DUP_HANDOVER_FOLDERS_BE_LOST";
        #endregion

        #region IDS_MESSAGES
        /// <summary>
        /// Message keys here are plain values. The class gives them no parameters or placeholders,
        /// so these constants neither know nor check how many values a caller formats into their
        /// text.
        /// </summary>
        public const string IDS_HIDDENFOLDERS_NOT_ALLOWED = "IDS_HIDDENFOLDERS_NOT_ALLOWED";
        public const string IDS_FOLLOWING_FOLDERS_CANNOT_ACCESSED = "IDS_FOLLOWING_FOLDERS_CANNOT_ACCESSED";
        #endregion

        /// <summary>
        /// These three keys stand outside any region. Their position has no effect because members
        /// of a static class are reached by name, not by order.
        /// </summary>
        public const string IDS_ELLEMEX_MEDIAHOME = "IDS_ELLEMEX_MEDIAHOME";
        public const string IDS_WINDOWS_EXPLOERER = "IDS_WINDOWS_EXPLOERER";
        public const string IDS_OPEN_IN_EXPLORER = "IDS_OPEN_IN_EXPLORER";

        #region IDS_NEW_DUP_DETECT_RUNNING_CANCEL_AND_REMOVE
        /// <summary>
        /// Region names may repeat or differ from the keys they hold. This region's label appears
        /// as no constant, and that is harmless to compilation.
        /// </summary>
        public const string IDS_LEAVE_PAGE_LOST = "IDS_LEAVE_PAGE_LOST";
        public const string IDS_CANCEL_SCAN = "IDS_CANCEL_SCAN";
        public const string IDS_MARKET = "IDS_MARKET";
        public const string IDS_CANCEL_DETECT = "IDS_CANCEL_DETECT";
        public const string IDS_FOLDER_ISINYOUR_LIST = "IDS_FOLDER_ISINYOUR_LIST";

        #endregion

        #region IDS_DetectOPTION

        /// <summary>
        /// The similarity option keys are independent strings. IDS_SIMILAR_MATCH, IDS_SIMILARITY
        /// and IDS_SIMILARITY_SETTINGS share no link beyond their spelling.
        /// </summary>
        public const string IDS_SIMILAR_MATCH = "IDS_SIMILAR_MATCH";
        public const string IDS_SIMILARITY_SETTINGS = "IDS_SIMILARITY_SETTINGS";
        public const string IDS_TIMEINTERVAL_SERIALSHOTS = "IDS_TIMEINTERVAL_SERIALSHOTS";
        public const string IDS_SHOW_HISTOGRAM = "IDS_SHOW_HISTOGRAM";

        /// <summary>
        /// Trailing whitespace after a declaration is outside the string literal, so it never
        /// becomes part of a key's value.
        /// </summary>
        public const string IDS_DETECTION_OPTION_SIMILARDETECTION = "IDS_DETECTION_OPTION_SIMILARDETECTION"; 
        public const string IDS_DETECTION_OPTION_DEFAULTRECOMMENDATION = "IDS_DETECTION_OPTION_DEFAULTRECOMMENDATION"; 
        
        public const string IDS_DETECTION = "IDS_DETECTION";
        /// <summary>
        /// IDS_OPTION_DETECTION_EARLIEST and IDS_OPTION_DETECTION_LATEST have numbered _2 variants
        /// in the mark keep/remove region below. The variants are separate strings, so changing one
        /// never affects the other.
        /// </summary>
        public const string IDS_OPTION_DETECTION_EARLIEST = "IDS_OPTION_DETECTION_EARLIEST";
        public const string IDS_OPTION_DETECTION_LATEST = "IDS_OPTION_DETECTION_LATEST";
        #endregion

        #region IDS_BALLOONTIP_CONTENT

        /// <summary>
        /// Only numbers 1, 4 and 5 of the balloon tip family are declared here, while 2 and 3 sit
        /// in the mark keep/remove region. Declaration order inside a class has no effect on const
        /// values, so the split changes no key.
        /// </summary>
        public const string IDS_BALLOONTIP_CONTENT_1 = "IDS_BALLOONTIP_CONTENT_1";
        public const string IDS_BALLOONTIP_CONTENT_4 = "IDS_BALLOONTIP_CONTENT_4";
        public const string IDS_BALLOONTIP_CONTENT_5 = "IDS_BALLOONTIP_CONTENT_5";

        #endregion IDS_BALLOONTIP_CONTENT

        #region IDS_SIMILAR_VIEW
        /// <summary>
        /// Keys in this similar-view group follow the same rule as all others: the value equals the
        /// identifier, and nothing here links a key to a particular view.
        /// </summary>
        public const string IDS_SHOW_HIDDEN_MESSAGE = "IDS_SHOW_HIDDEN_MESSAGE";

        public const string IDS_SIMILAR_GROUP = "IDS_SIMILAR_GROUP";

        public const string IDS_FOUND_SIMILAR_IMAGES = "IDS_FOUND_SIMILAR_IMAGES";
        public const string IDS_LOADING = "IDS_LOADING";
        public const string IDS_IMAGE_PREVIEW = "IDS_IMAGE_PREVIEW";
        public const string IDS_SELECT_ALL = "IDS_SELECT_ALL";

        /// <summary>
        /// IDS_LOCATION and IDS_LOCATION_GROUP below are two unrelated values as far as this class
        /// is concerned.
        /// </summary>
        public const string IDS_LOCATION = "IDS_LOCATION";
        public const string IDS_FORMATS = "IDS_FORMATS";

        public const string IDS_RESIZED = "IDS_RESIZED";
        public const string IDS_OTHER = "IDS_OTHER";
        public const string IDS_PLACES = "IDS_PLACES";
        public const string IDS_SIMILARITY = "IDS_SIMILARITY";

        /// <summary>
        /// These two keys are paired only by naming. Each value equals its own identifier exactly
        /// as written, IDS_HIGHT included.
        /// </summary>
        public const string IDS_LOW = "IDS_LOW";
        public const string IDS_HIGHT = "IDS_HIGHT";


        /// <summary>
        /// A plain key and its _GROUP variant, such as IDS_BURST and IDS_BURST_GROUP, are separate
        /// strings. Because values mirror names, appending "_GROUP" to a plain key's value yields
        /// the variant's value, but the class itself never does this.
        /// </summary>
        public const string IDS_OTHER_GROUP = "IDS_OTHER_GROUP";
        public const string IDS_SERIESSHOTS_GROUP = "IDS_SERIESSHOTS_GROUP";
        public const string IDS_RESIZED_GROUP = "IDS_RESIZED_GROUP";
        public const string IDS_FORMATS_GROUP = "IDS_FORMATS_GROUP";
        public const string IDS_MOTIVE_GROUP = "IDS_MOTIVE_GROUP";
        public const string IDS_LOCATION_GROUP = "IDS_LOCATION_GROUP";
        public const string IDS_BURST = "IDS_BURST";
        public const string IDS_BRACKRTING = "IDS_BRACKRTING";
        public const string IDS_BURST_GROUP = "IDS_BURST_GROUP";
        public const string IDS_BRACKRTING_GROUP = "IDS_BRACKRTING_GROUP";


        /// <summary>
        /// The same text also labels a #region further down. Region names and constant names are
        /// independent, so the repetition has no effect on compilation or on this key's value.
        /// </summary>
        public const string IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY = "IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY";
        public const string IDS_PLACES_GROUP = "IDS_PLACES_GROUP";
        public const string IDS_SERIES_IMAGES = "IDS_SERIES_IMAGES";
        public const string IDS_SERIES_IMAGES_GROUP = "IDS_SERIES_IMAGES_GROUP";
        #endregion IDS_SIMILAR_VIEW

        /// <summary>
        /// These four keys stand between regions. IDS_SIMILAR_IMAGES and IDS_FOUND_SIMILAR_IMAGES
        /// remain two distinct values even though one contains the other.
        /// </summary>
        public const string IDS_EXACT_DUPLICATES = "IDS_EXACT_DUPLICATES";
        public const string IDS_DETECTING_CONTENT = "IDS_DETECTING_CONTENT";
        public const string IDS_FOUND_X_GROUPS = "IDS_FOUND_X_GROUPS";
        public const string IDS_SIMILAR_IMAGES = "IDS_SIMILAR_IMAGES";

        #region  IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY

        /// <summary>
        /// Region labels do not scope constants. This key sits under a label about similar images
        /// but is reached as StringId.IDS_CANCEL_DETECTION_WARNING like every other key.
        /// </summary>
        public const string IDS_CANCEL_DETECTION_WARNING = "IDS_CANCEL_DETECTION_WARNING";

        /// <summary>
        /// The CATEGORY_1 and CATEGORY_2 keys, the SETTING_1 key and the FOUND_1 key belong to
        /// numbered families whose other members appear elsewhere in the class. Each member is its
        /// own literal, with no ordering enforced between them.
        /// </summary>
        public const string IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_1 = "IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_1";
        public const string IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_2 = "IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_2";
        public const string IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_TRY_SIMILARITY_SETTING_1 = "IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_TRY_SIMILARITY_SETTING_1";
        public const string IDS_COULD_NOT_IDENTIFY_SIMILAR_IMAGES = "IDS_COULD_NOT_IDENTIFY_SIMILAR_IMAGES";
        public const string IDS_NO_DUPLICATE_OR_SIMILAR_FOUND_1 = "IDS_NO_DUPLICATE_OR_SIMILAR_FOUND_1";
        #endregion IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY

        #region IDS_DETECT_CENTERVIEW_RUNNING

        /// <summary>
        /// IDS_DETECTION_IS_RUNNING_CANCEL_AND_REMOVE_3 is declared far below in the video/audio
        /// region. Splitting a family across the file changes no value.
        /// </summary>
        public const string IDS_DETECTION_IS_RUNNING_CANCEL_AND_REMOVE_1 = "IDS_DETECTION_IS_RUNNING_CANCEL_AND_REMOVE_1";
        public const string IDS_DETECTION_IS_RUNNING_CANCEL_AND_REMOVE_2 = "IDS_DETECTION_IS_RUNNING_CANCEL_AND_REMOVE_2";
        #endregion

        #region IDS_MARK_KEEP_REMOVE_CONTENT
        /// <summary>
        /// The mark keys pair a keep form with a remove form, such as IDS_MARK_TO_KEEP with
        /// IDS_MARK_TO_REMOVE. Nothing in the class ties the pairs together, so adding one half
        /// does not create the other.
        /// </summary>
        public const string IDS_MARK_TO_KEEP = "IDS_MARK_TO_KEEP";
        public const string IDS_MARK_TO_REMOVE = "IDS_MARK_TO_REMOVE";
        public const string IDS_BALLOONTIP_CONTENT_2 = "IDS_BALLOONTIP_CONTENT_2";
        public const string IDS_BALLOONTIP_CONTENT_3 = "IDS_BALLOONTIP_CONTENT_3";
        public const string IDS_MARK_THIS_FOLDER_TO_KEEP = "IDS_MARK_THIS_FOLDER_TO_KEEP";

        public const string IDS_MARK_THIS_IMAGE_TO_KEEP = "IDS_MARK_THIS_IMAGE_TO_KEEP";


        /// <summary>
        /// The ALL_IN keys and the ALL keys below are distinct strings, and each must be referenced
        /// by its own constant.
        /// </summary>
        public const string IDS_MARK_ALL_IN_TO_KEEP = "IDS_MARK_ALL_IN_TO_KEEP";
        public const string IDS_MARK_THIS_FOLDER_TO_REMOVE = "IDS_MARK_THIS_FOLDER_TO_REMOVE";
        public const string IDS_MARK_THIS_IMAGE_TO_REMOVE = "IDS_MARK_THIS_IMAGE_TO_REMOVE";

        public const string IDS_MARK_ALL_IN_TO_REMOVE = "IDS_MARK_ALL_IN_TO_REMOVE";
        public const string IDS_MARK_ALL_TO_REMOVE = "IDS_MARK_ALL_TO_REMOVE";
        public const string IDS_MARK_ALL_TO_KEEP = "IDS_MARK_ALL_TO_KEEP";

        /// <summary>
        /// Distinct from IDS_OPTION_DETECTION_EARLIEST above: the _2 suffix makes a separate key
        /// with its own value.
        /// </summary>
        public const string IDS_OPTION_DETECTION_EARLIEST_2 = "IDS_OPTION_DETECTION_EARLIEST_2";
        public const string IDS_OPTION_DETECTION_LATEST_2 = "IDS_OPTION_DETECTION_LATEST_2";
        #endregion

        #region   IDS_DELETE_BUTTON_CLICK_WARNING
        /// <summary>
        /// The two numbered delete-warning keys are independent. A caller using both must reference
        /// each constant separately.
        /// </summary>
        public const string IDS_DELETE_BUTTON_CLICK_WARNING_1 = "IDS_DELETE_BUTTON_CLICK_WARNING_1";
        public const string IDS_DELETE_BUTTON_CLICK_WARNING_2 = "IDS_DELETE_BUTTON_CLICK_WARNING_2";
        #endregion

        #region IDS_TOTAL_SUMMARY_INFO_DETAIL
        /// <summary>
        /// These kept and removed totals keys are grouped by region only. Each is a standalone
        /// literal with no numeric content or count attached.
        /// </summary>
        public const string IDS_REMOVED_EXACT_DUPLICATES = "IDS_REMOVED_EXACT_DUPLICATES";
        public const string IDS_KEPT_IMAGES = "IDS_KEPT_IMAGES";
        public const string IDS_KEPT_PLACES_IMAGES = "IDS_KEPT_PLACES_IMAGES";
        public const string IDS_KEPT_MOTIVE_IMAGES = "IDS_KEPT_MOTIVE_IMAGES";
        public const string IDS_KEPT_FORMATS_IMAGES = "IDS_KEPT_FORMATS_IMAGES";
        public const string IDS_KEPT_SERIES_IMAGES = "IDS_KEPT_SERIES_IMAGES";
        public const string IDS_KEPT_RESIZED_IMAGES = "IDS_KEPT_RESIZED_IMAGES";
        public const string IDS_KEPT_OTHER_IMAGES = "IDS_KEPT_OTHER_IMAGES";
        public const string IDS_STATISTICS = "IDS_STATISTICS";
        public const string IDS_ITEMS_OFFLINE_WARNING = "IDS_ITEMS_OFFLINE_WARNING";
        /// <summary>
        /// Counterpart of IDS_REMOVE_DUPLICATE_PROGRESS near the top. The _1 suffix makes it a
        /// different value.
        /// </summary>
        public const string IDS_REMOVE_DUPLICATE_PROGRESS_1 = "IDS_REMOVE_DUPLICATE_PROGRESS_1";
        public const string IDS_FROM = "IDS_FROM";
        public const string IDS_TO = "IDS_TO";
        public const string IDS_CHANGE_DATE = "IDS_CHANGE_DATE";
        public const string IDS_OFFLINE_MESSAGE = "IDS_OFFLINE_MESSAGE";

        /// <summary>
        /// IDS_CLOSE_DETAIL_STATISTICS and IDS_SHOW_DETAIL_STATISTICS are a pair by naming only.
        /// Toggling between them is left to whoever references them.
        /// </summary>
        public const string IDS_CLOSE_DETAIL_STATISTICS = "IDS_CLOSE_DETAIL_STATISTICS";
        public const string IDS_SHOW_DETAIL_STATISTICS = "IDS_SHOW_DETAIL_STATISTICS";
        public const string IDS_MOTIVE = "IDS_MOTIVE";
        public const string IDS_SERIESSHOTS = "IDS_SERIESSHOTS";
        public const string IDS_KEPT_DUPLICATE_IMAGES = "IDS_KEPT_DUPLICATE_IMAGES";
        public const string IDS_REMOVED_DUPLICATE_IMAGES = "IDS_REMOVED_DUPLICATE_IMAGES";

        /// <summary>
        /// Help-related keys are plain values like the rest. IDS_MENU_HELP_NEROKNOWHOW is used
        /// exactly as it stands.
        /// </summary>
        public const string IDS_LIVE_GUIDE = "IDS_LIVE_GUIDE";
        public const string IDS_MENU_HELP_NEROKNOWHOW = "IDS_MENU_HELP_NEROKNOWHOW";


        /// <summary>
        /// SETTING_2 and FOUND_3 complete numbered families begun elsewhere: SETTING_1 sits near
        /// IDS_COULD_NOT_IDENTIFY_SIMILAR_IMAGES, FOUND_1 is there too, and FOUND_2 is near the
        /// end. Their placement does not matter to the compiler.
        /// </summary>
        public const string IDS_SIMILAR_DETECTING_RUNNING_MESSAGE = "IDS_SIMILAR_DETECTING_RUNNING_MESSAGE";
        public const string IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_TRY_SIMILARITY_SETTING_2 = "IDS_NO_SIMILAR_IMAGES_FOUND_CATEGORY_TRY_SIMILARITY_SETTING_2";
        public const string IDS_NO_DUPLICATE_OR_SIMILAR_FOUND_3 = "IDS_NO_DUPLICATE_OR_SIMILAR_FOUND_3";

        #endregion IDS_TOTAL_SUMMARY_INFO_DETAIL

        /// <summary>
        /// These three keys sit outside any region. They are ordinary const strings whose values
        /// equal their names.
        /// </summary>
        public const string IDS_ONEDRIVE_ONLINEONLY_MESSAGE = "IDS_ONEDRIVE_ONLINEONLY_MESSAGE";
        public const string IDS_ONEDRIVE_ONLY_OFFLINE_MESSAGE = "IDS_ONEDRIVE_ONLY_OFFLINE_MESSAGE";
        public const string IDS_ONEDRIVE_DOWNLOAD_ALL_MESSAGE = "IDS_ONEDRIVE_DOWNLOAD_ALL_MESSAGE";

        #region IDS_DETECT_CENTERVIEW_RUNNING_CANCEL_SIMILAR
        /// <summary>
        /// The four numbered keys of this family are independent literals. Referencing _4 does not
        /// require or imply _1 through _3.
        /// </summary>
        public const string IDS_DETECTION_IS_RUNNING_CANCEL_SIMILAR_1 = "IDS_DETECTION_IS_RUNNING_CANCEL_SIMILAR_1";

        public const string IDS_DETECTION_IS_RUNNING_CANCEL_SIMILAR_2 = "IDS_DETECTION_IS_RUNNING_CANCEL_SIMILAR_2";
        public const string IDS_DETECTION_IS_RUNNING_CANCEL_SIMILAR_3 = "IDS_DETECTION_IS_RUNNING_CANCEL_SIMILAR_3";
        public const string IDS_DETECTION_IS_RUNNING_CANCEL_SIMILAR_4 = "IDS_DETECTION_IS_RUNNING_CANCEL_SIMILAR_4";
        #endregion

        #region IDS_REMOVE_NODELETED
        /// <summary>
        /// The message number 2 key is declared here, and IDS_NO_IMAGE_TO_DELETE_MESSAGE_1 appears
        /// later in the video/audio region. Order and placement carry no meaning.
        /// </summary>
        public const string IDS_NO_IMAGE_TO_DELETE_MESSAGE_2 = "IDS_NO_IMAGE_TO_DELETE_MESSAGE_2";
        #endregion

        /// <summary>
        /// IDS_MORE and IDS_LESS form a pair by naming only. Each is a separate value.
        /// </summary>
        public const string IDS_MORE = "IDS_MORE";
        public const string IDS_LESS = "IDS_LESS";

        #region updater window
        /// <summary>
        /// The updater keys are grouped by a region label written in lowercase words. That label is
        /// free text and has no link to any constant value.
        /// </summary>
        public const string IDS_MENU_NEW_VERSION = "IDS_MENU_NEW_VERSION";
        
        public const string IDS_THANKS_FOR_USING_ELLEMEX = "IDS_THANKS_FOR_USING_ELLEMEX";
        public const string IDS_LAUNCH_START_MESSAGE = "IDS_LAUNCH_START_MESSAGE";
        public const string IDS_BUTTON_ELLEMEX_START = "IDS_BUTTON_ELLEMEX_START";
        public const string IDS_UPDATE_NEW_VERSION_IS_AVAILABLE = "IDS_UPDATE_NEW_VERSION_IS_AVAILABLE";
        public const string IDS_UPDATE_NEW_VERSION_TITLE = "IDS_UPDATE_NEW_VERSION_TITLE";
        public const string IDS_UPDATE_SKIP = "IDS_UPDATE_SKIP";
        public const string IDS_UPDATE_NOW = "IDS_UPDATE_NOW";
        #endregion
                
        #region IDS_FREE_FULLFEATURE_GUIDE_MODE
        /// <summary>
        /// Keys in this region share only a label. IDS_IOERROR_READ_FILEDAMAGED and the IDS_FREE_
        /// keys are unrelated values.
        /// </summary>
        public const string IDS_IOERROR_READ_FILEDAMAGED = "IDS_IOERROR_READ_FILEDAMAGED";
        public const string IDS_SOME_APPLICATION = "IDS_SOME_APPLICATION";
        public const string IDS_FREE_FULL_FEATURE = "IDS_FREE_FULL_FEATURE";
        public const string IDS_FREE_INFORMATION = "IDS_FREE_INFORMATION";
        public const string IDS_FREE_ELLEMEX_START = "IDS_FREE_ELLEMEX_START";
        public const string IDS_FREE_CONTINUE = "IDS_FREE_CONTINUE";
        public const string IDS_FREE_SIGN_IN_NOW = "IDS_FREE_SIGN_IN_NOW";
        #endregion

        #region IDS_REMOVETIP
        /// <summary>
        /// IDS_NOT_REMOVE and IDS_NOT_CAN_REMOVED are separate keys with values exactly as spelled.
        /// </summary>
        public const string IDS_NOT_REMOVE = "IDS_NOT_REMOVE";
        public const string IDS_NOT_CAN_REMOVED = "IDS_NOT_CAN_REMOVED";
        #endregion
        #region IDS_GENERAL_VIDEOAUDIO
        /// <summary>
        /// The video and audio keys mirror image keys declared earlier, for example
        /// IDS_DUPLICATE_IMAGES. They are new, independent values and are not produced from the
        /// image keys.
        /// </summary>
        public const string IDS_DUPLICATE_VIDEOS = "IDS_DUPLICATE_VIDEOS";
        public const string IDS_DUPLICATE_AUDIOS = "IDS_DUPLICATE_AUDIOS";

        public const string IDS_VIDEOS = "IDS_VIDEOS";
        public const string IDS_AUDIOS = "IDS_AUDIOS";

        public const string IDS_HOME_VIEW_TITLE_1 = "IDS_HOME_VIEW_TITLE_1";

        public const string IDS_SELECT_TYPE = "IDS_SELECT_TYPE";

        /// <summary>
        /// IDS_IMAGE, IDS_VIDEO and IDS_AUDIO are three standalone keys. The class defines no enum
        /// or list that connects them to one another.
        /// </summary>
        public const string IDS_IMAGE = "IDS_IMAGE";
        public const string IDS_VIDEO = "IDS_VIDEO";
        public const string IDS_AUDIO = "IDS_AUDIO";

        public const string IDS_NO_DUPLICATE_AUDIO_FOUND = "IDS_NO_DUPLICATE_AUDIO_FOUND";
        public const string IDS_NO_DUPLICATE_VIDEO_FOUND = "IDS_NO_DUPLICATE_VIDEO_FOUND";

        /// <summary>
        /// IDS_NOT_SCANNED and IDS_NO_DUPLICATE_FILE_FOUND are ordinary values. Which one a caller
        /// picks for a situation is not decided here.
        /// </summary>
        public const string IDS_NOT_SCANNED = "IDS_NOT_SCANNED";
        public const string IDS_NO_DUPLICATE_FILE_FOUND = "IDS_NO_DUPLICATE_FILE_FOUND";

        public const string IDS_FINDING_DUPLICATE = "IDS_FINDING_DUPLICATE";
        public const string IDS_FOUND_DUPLICATE_IMAGES = "IDS_FOUND_DUPLICATE_IMAGES";

        public const string IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1 = "IDS_ALL_MARKED_FILE_REMOVE_MESSAGE1";

        public const string IDS_SUMMARY_VIEW_REMOVE_DUPLICATE_AUDIOS = "IDS_SUMMARY_VIEW_REMOVE_DUPLICATE_AUDIOS";
        public const string IDS_SUMMARY_VIEW_REMOVE_DUPLICATE_VIDEOS = "IDS_SUMMARY_VIEW_REMOVE_DUPLICATE_VIDEOS";

        /// <summary>
        /// IDS_PERMANETLY_DELETE is used exactly as spelled. Its value is this identifier's text,
        /// so any lookup under another spelling is a different string.
        /// </summary>
        public const string IDS_IGNORE_IMAGE = "IDS_IGNORE_IMAGE";
        public const string IDS_PERMANETLY_DELETE = "IDS_PERMANETLY_DELETE";
        public const string IDS_TODELETE_AUDIO_TITLE = "IDS_TODELETE_AUDIO_TITLE";
        public const string IDS_TODELETE_VIDEO_TITLE = "IDS_TODELETE_VIDEO_TITLE";


        /// <summary>
        /// This detection option key stands apart from the IDS_DetectOPTION region above. Region
        /// placement has no effect on how the key is used.
        /// </summary>
        public const string IDS_DETECTION_OPTION_ALWAYSKEEPWITH = "IDS_DETECTION_OPTION_ALWAYSKEEPWITH";

        public const string IDS_TOTAL_IMAGE_NUMBER = "IDS_TOTAL_IMAGE_NUMBER";


        public const string IDS_AUDIOS_PREVIEW = "IDS_AUDIOS_PREVIEW";
        public const string IDS_VIDEOS_PREVIEW = "IDS_VIDEOS_PREVIEW";
        public const string IDS_DETECTION_IS_RUNNING_CANCEL_AND_REMOVE_3 = "IDS_DETECTION_IS_RUNNING_CANCEL_AND_REMOVE_3";
        public const string IDS_MARK_THIS_AUDIO_TO_KEEP = "IDS_MARK_THIS_AUDIO_TO_KEEP";
        public const string IDS_MARK_THIS_VIDEO_TO_KEEP = "IDS_MARK_THIS_VIDEO_TO_KEEP";
        public const string IDS_MARK_THIS_AUDIO_TO_REMOVE = "IDS_MARK_THIS_AUDIO_TO_REMOVE";
        public const string IDS_MARK_THIS_VIDEO_TO_REMOVE = "IDS_MARK_THIS_VIDEO_TO_REMOVE";
        /// <summary>
        /// Counterpart of IDS_DUP_RESULT_WILL_BE_CANCELED from the remove-duplicate region. The _1
        /// suffix gives it a separate value.
        /// </summary>
        public const string IDS_DUP_RESULT_WILL_BE_CANCELED_1 = "IDS_DUP_RESULT_WILL_BE_CANCELED_1";

        /// <summary>
        /// Counterpart of IDS_REMOVE_IMAGES_DLG_TITLE declared near the top. It is a distinct key
        /// despite the shared prefix.
        /// </summary>
        public const string IDS_REMOVE_IMAGES_DLG_TITLE_1 = "IDS_REMOVE_IMAGES_DLG_TITLE_1";

        public const string IDS_KEPT_DUPLICATE_AUDIOS = "IDS_KEPT_DUPLICATE_AUDIOS";
        public const string IDS_KEPT_DUPLICATE_VIDEOS = "IDS_KEPT_DUPLICATE_VIDEOS";
        public const string IDS_REMOVED_DUPLICATE_AUDIOS = "IDS_REMOVED_DUPLICATE_AUDIOS";
        public const string IDS_REMOVED_DUPLICATE_VIDEOS = "IDS_REMOVED_DUPLICATE_VIDEOS";

        public const string IDS_NO_IMAGE_TO_DELETE_MESSAGE_1 = "IDS_NO_IMAGE_TO_DELETE_MESSAGE_1";


        public const string IDS_FILE_PATH = "IDS_FILE_PATH";


        /// <summary>
        /// The four keep-policy keys are separate values. The class does not order them or state
        /// which one is a default.
        /// </summary>
        public const string IDS_KEEP_NEWEST = "IDS_KEEP_NEWEST";
        public const string IDS_KEEP_OLDEST = "IDS_KEEP_OLDEST";
        public const string IDS_KEEP_ALL = "IDS_KEEP_ALL";
        public const string IDS_KEEP_NONE = "IDS_KEEP_NONE";
        #endregion


        #region IDS_GRIDVIEW_COLUMN_HEADER
        /// <summary>
        /// The single column-header key sits alone in its region. More header keys would need their
        /// own const declarations.
        /// </summary>
        public const string IDS_NAME = "IDS_NAME";
        #endregion

        #region IDS_DETAIL_VIEW_TOOLTIP
        /// <summary>
        /// The detail and tile tooltip keys are independent strings, one for each constant.
        /// </summary>
        public const string IDS_TOOLTIP_DETAIL = "IDS_TOOLTIP_DETAIL";
        public const string IDS_TOOLTIP_TILE = "IDS_TOOLTIP_TILE";
        #endregion

        #region IDS_OPTION_LOG
        /// <summary>
        /// The log option key follows the same name-equals-value rule as every other constant.
        /// </summary>
        public const string IDS_SAVE_LOG = "IDS_SAVE_LOG";
        #endregion


        /// <summary>
        /// The number 2 member of the IDS_NO_DUPLICATE_OR_SIMILAR_FOUND family, whose 1 and 3 are
        /// declared earlier. Like them, it is a standalone literal.
        /// </summary>
        public const string IDS_NO_DUPLICATE_OR_SIMILAR_FOUND_2 = "IDS_NO_DUPLICATE_OR_SIMILAR_FOUND_2";

        public const string IDS_TYPE_SELECTION_BALLOONTIP = "IDS_TYPE_SELECTION_BALLOONTIP";

        /// <summary>
        /// The limitation keys are plain values. Any limit they describe is not enforced or stored
        /// in this class.
        /// </summary>
        public const string IDS_REMOVE_COUNT_LIMITATION = "IDS_REMOVE_COUNT_LIMITATION";
        public const string IDS_SINGLE_FOLDER_LIMITATION = "IDS_SINGLE_FOLDER_LIMITATION";


        /// <summary>
        /// IDS_TOTAL_FILE_NUMBER and IDS_TOTAL_IMAGE_NUMBER, declared earlier, are separate keys
        /// with separate values.
        /// </summary>
        public const string IDS_TOTAL_FILE_NUMBER = "IDS_TOTAL_FILE_NUMBER";
        public const string IDS_UPGRADE_NOW = "IDS_UPGRADE_NOW";


        #region Get detail data

        /// <summary>
        /// Keys for the camera and exposure detail fields. The class holds only their names, not
        /// the detail values or any formatting rules.
        /// </summary>
        public const string IDS_CAMERA_MAKER = "IDS_CAMERA_MAKER";
        public const string IDS_CAMERA_MODEL = "IDS_CAMERA_MODEL";
        public const string IDS_FSTOP = "IDS_FSTOP";
        public const string IDS_EXPOSURE_TIME = "IDS_EXPOSURE_TIME";
        public const string IDS_ISO_SPEED = "IDS_ISO_SPEED";
        public const string IDS_EXPOSURE_BIAS = "IDS_EXPOSURE_BIAS";
        public const string IDS_FOCAL_LENGTH = "IDS_FOCAL_LENGTH";
        public const string IDS_MAX_APERTURE = "IDS_MAX_APERTURE";
        public const string IDS_METERING_MODE = "IDS_METERING_MODE";
        public const string IDS_SUBJECT_DISTANCE = "IDS_SUBJECT_DISTANCE";
        public const string IDS_FLASH_MODE = "IDS_FLASH_MODE";
        public const string IDS_FLASH_ENERGY = "IDS_FLASH_ENERGY";
        /// <summary>
        /// The unit keys (second, step, millimeter, centimeter, meter) are standalone strings. The
        /// class does no unit conversion or selection.
        /// </summary>
        public const string IDS_SECOND = "IDS_SECOND";
        public const string IDS_STEP = "IDS_STEP";
        public const string IDS_MILLIMETER = "IDS_MILLIMETER";
        public const string IDS_CENTIMETER = "IDS_CENTIMETER";
        public const string IDS_METER = "IDS_METER";
        /// <summary>
        /// One key for each metering-mode label. No table here maps a metering-mode number to one
        /// of these keys.
        /// </summary>
        public const string IDS_METERING_MODE_UNKNOWN = "IDS_METERING_MODE_UNKNOWN";
        public const string IDS_METERING_MODE_AVERAGE = "IDS_METERING_MODE_AVERAGE";
        public const string IDS_METERING_MODE_CENTER_WEIGHTED_AVERAGE = "IDS_METERING_MODE_CENTER_WEIGHTED_AVERAGE";
        public const string IDS_METERING_MODE_SPOT = "IDS_METERING_MODE_SPOT";
        public const string IDS_METERING_MODE_MULTI_SPOT = "IDS_METERING_MODE_MULTI_SPOT";
        public const string IDS_METERING_MODE_PATTERN = "IDS_METERING_MODE_PATTERN";
        public const string IDS_METERING_MODE_PARTIAL = "IDS_METERING_MODE_PARTIAL";
        /// <summary>
        /// One key for each flash description combination. The class stores no mapping from a flash
        /// setting to a key, so each entry is simply a named literal.
        /// </summary>
        public const string IDS_NO_FLASH = "IDS_NO_FLASH";
        public const string IDS_FLASH = "IDS_FLASH";
        public const string IDS_FLASH_NO_STROBE = "IDS_FLASH_NO_STROBE";
        public const string IDS_FLASH_STROBE = "IDS_FLASH_STROBE";
        public const string IDS_FLASH_COMPULSORY = "IDS_FLASH_COMPULSORY";
        public const string IDS_FLASH_COMPULSORY_NO_STROBE = "IDS_FLASH_COMPULSORY_NO_STROBE";
        public const string IDS_FLASH_COMPULSORY_STROBE = "IDS_FLASH_COMPULSORY_STROBE";
        public const string IDS_NO_FLASH_COMPULSORY = "IDS_NO_FLASH_COMPULSORY";
        public const string IDS_NO_FLASH_AUTO = "IDS_NO_FLASH_AUTO";
        public const string IDS_FLASH_AUTO = "IDS_FLASH_AUTO";
        public const string IDS_FLASH_AUTO_NO_STROBE = "IDS_FLASH_AUTO_NO_STROBE";
        public const string IDS_FLASH_AUTO_STROBE = "IDS_FLASH_AUTO_STROBE";
        /// <summary>
        /// The value contains the double underscore exactly as the identifier does, so the key text
        /// must match it precisely.
        /// </summary>
        public const string IDS_NO_FLASH__FUNCTION = "IDS_NO_FLASH__FUNCTION";
        public const string IDS_FLASH_REDEYE = "IDS_FLASH_REDEYE";
        public const string IDS_FLASH_REDEYE_NO_STROBE = "IDS_FLASH_REDEYE_NO_STROBE";
        public const string IDS_FLASH_REDEYE_STROBE = "IDS_FLASH_REDEYE_STROBE";
        public const string IDS_FLASH_COMPULSORY_REDEYE = "IDS_FLASH_COMPULSORY_REDEYE";
        public const string IDS_FLASH_COMPULSORY_REDEYE_NO_STROBE = "IDS_FLASH_COMPULSORY_REDEYE_NO_STROBE";
        public const string IDS_FLASH_COMPULSORY_REDEYE_STROBE = "IDS_FLASH_COMPULSORY_REDEYE_STROBE";
        public const string IDS_FLASH_AUTO_REDEYE = "IDS_FLASH_AUTO_REDEYE";
        public const string IDS_FLASH_AUTO_NO_STROBE_REDEYE = "IDS_FLASH_AUTO_NO_STROBE_REDEYE";
        public const string IDS_FLASH_AUTO_STROBE_REDEYE = "IDS_FLASH_AUTO_STROBE_REDEYE";
        #endregion


        /// <summary>
        /// The last key in the class. A new one can be appended the same way: declare a const
        /// string whose value equals its name, and it is usable once it compiles, with no
        /// constructor or registration step.
        /// </summary>
        public const string IDS_RESET_COLUMN_WIDTH = "IDS_RESET_COLUMN_WIDTH";

    }
}
