/*
 * Collects resource keys as compile-time string constants, each value spelled exactly like its own
 * identifier. A misspelt reference to a key therefore fails to compile instead of yielding a wrong
 * key. With no access modifier the class is internal, so it is visible only inside its assembly,
 * and being static it cannot be instantiated. Const values are copied into every call site at
 * compile time, so code that uses a changed value must be recompiled. Constants are grouped
 * loosely by the area their names suggest, and blank lines separate some groups.
 */
namespace CalmeVan.Resources
{
    static class StringId
    {
        /// <summary>
        /// Keys for the application title and for selecting, opening and saving a picture under
        /// another name.
        /// </summary>
        public const string IDS_APPLICATION_TITLE = "IDS_APPLICATION_TITLE";
        public const string IDS_SELECT_PICTURE = "IDS_SELECT_PICTURE";
        public const string IDS_OPEN = "IDS_OPEN";
        public const string IDS_SAVE_AS = "IDS_SAVE_AS";
        /// <summary>
        /// Keys for zoom and for the before, after and fit choices.
        /// </summary>
        public const string IDS_ZOOM = "IDS_ZOOM";
        public const string IDS_BEFORE = "IDS_BEFORE";
        public const string IDS_AFTER = "IDS_AFTER";
        public const string IDS_FIT = "IDS_FIT";
        /// <summary>
        /// Keys for the intensity, effect and filter labels, followed by a waiting text.
        /// </summary>
        public const string IDS_INTENSITY = "IDS_INTENSITY";
        public const string IDS_EFFECT = "IDS_EFFECT";
        public const string IDS_FILTER = "IDS_FILTER";
        public const string IDS_WAITTING = "IDS_WAITTING";
        /// <summary>
        /// IDS_ONE_CLICK begins a run of effect-name keys that continues through IDS_BRIGHT.
        /// </summary>
        public const string IDS_ONE_CLICK = "IDS_ONE_CLICK";
        public const string IDS_TONER = "IDS_TONER";
        public const string IDS_SMOOTH = "IDS_SMOOTH";
        public const string IDS_RMOVE_FRECKLE = "IDS_RMOVE_FRECKLE";
        public const string IDS_DEHAZE = "IDS_DEHAZE";
        /// <summary>
        /// Color-look names from IDS_COOL through IDS_SEPIA.
        /// </summary>
        public const string IDS_COOL = "IDS_COOL";
        public const string IDS_FRESH = "IDS_FRESH";
        public const string IDS_SAPPHIRE = "IDS_SAPPHIRE";
        public const string IDS_GREEN_LENS = "IDS_GREEN_LENS";
        public const string IDS_AUTUMN = "IDS_AUTUMN";
        public const string IDS_SUNSET = "IDS_SUNSET";
        public const string IDS_BURNING = "IDS_BURNING";
        public const string IDS_SEPIA = "IDS_SEPIA";
        /// <summary>
        /// Split-tone, cross-process, chalk and pencil styles come next, then three black-and-white
        /// variants named after the red, green and blue channels.
        /// </summary>
        public const string IDS_SPLITTONE = "IDS_SPLITTONE";
        public const string IDS_CROSSPROCESS = "IDS_CROSSPROCESS";
        public const string IDS_CHALK = "IDS_CHALK";
        public const string IDS_PENCIL = "IDS_PENCIL";
        public const string IDS_BW_NORMAL = "IDS_BW_NORMAL";
        public const string IDS_BW_RED = "IDS_BW_RED";
        public const string IDS_BW_GREEN = "IDS_BW_GREEN";
        public const string IDS_BW_BLUE = "IDS_BW_BLUE";
        public const string IDS_SISI = "IDS_SISI";
        public const string IDS_SECRET = "IDS_SECRET";
        public const string IDS_INK = "IDS_INK";
        public const string IDS_BRIGHT = "IDS_BRIGHT";
        /// <summary>
        /// Image property labels for file name, dimensions, size, exposure, ISO, make, model and
        /// original date and time.
        /// </summary>
        public const string IDS_FILE_NAME = "IDS_FILE_NAME";
        public const string IDS_DIMENSIONS = "IDS_DIMENSIONS";
        public const string IDS_SIZE = "IDS_SIZE";
        public const string IDS_EXPOSURE = "IDS_EXPOSURE";
        public const string IDS_ISO = "IDS_ISO";
        public const string IDS_MAKE = "IDS_MAKE";
        public const string IDS_MODEL = "IDS_MODEL";
        public const string IDS_ORIGINAL_DATE_TIME = "IDS_ORIGINAL_DATE_TIME";
        /// <summary>
        /// IDS_ABOUT and IDS_MENU_ITEM_ABOUT are separate keys, so they can carry different text.
        /// </summary>
        public const string IDS_OPTIONS = "IDS_OPTIONS";
        public const string IDS_ABOUT = "IDS_ABOUT";
        public const string IDS_MENU_ITEM_ABOUT = "IDS_MENU_ITEM_ABOUT";
        /// <summary>
        /// Generic button captions for yes, no and OK.
        /// </summary>
        public const string IDS_YES = "IDS_YES";
        public const string IDS_NO = "IDS_NO";
        public const string IDS_OK = "IDS_OK";
        /// <summary>
        /// Update and skip choices and new-version texts; IDS_NEW_VERSION_TITLE is declared further
        /// down, apart from its TITLE2 sibling.
        /// </summary>
        public const string IDS_UPDATE = "IDS_UPDATE";
        public const string IDS_SKIP = "IDS_SKIP";
        public const string IDS_NEW_VERSION = "IDS_NEW_VERSION";
        public const string IDS_NEW_VERSION_TITLE2 = "IDS_NEW_VERSION_TITLE2";
        /// <summary>
        /// Market and feedback entries.
        /// </summary>
        public const string IDS_MARKET = "IDS_MARKET";
        public const string IDS_FEEDBACK = "IDS_FEEDBACK";
        /// <summary>
        /// Save message, then the image-files and all-files labels.
        /// </summary>
        public const string IDS_SAVE_MESSAGE = "IDS_SAVE_MESSAGE";
        public const string IDS_IMAGE_FILES = "IDS_IMAGE_FILES";
        public const string IDS_ALL_FILES = "IDS_ALL_FILES";
        public const string IDS_NEW_VERSION_TITLE = "IDS_NEW_VERSION_TITLE";
        /// <summary>
        /// Ellemex start keys; the Placeholder class holds a separate [ELLEMEX_START] token.
        /// </summary>
        public const string IDS_THANKS_FOR_USING_ELLEMEX = "IDS_THANKS_FOR_USING_ELLEMEX";
        public const string IDS_LAUNCH_START_MESSAGE = "IDS_LAUNCH_START_MESSAGE";
        public const string IDS_BUTTON_ELLEMEX_START = "IDS_BUTTON_ELLEMEX_START";
        /// <summary>
        /// Warning, cancel and never-show-again keys.
        /// </summary>
        public const string IDS_WARNING = "IDS_WARNING";
        public const string IDS_CANCEL = "IDS_CANCEL";
        public const string IDS_NEVER_SHOW_ME_AGAIN = "IDS_NEVER_SHOW_ME_AGAIN";
        /// <summary>
        /// Keys for remove, rotate left or right, open with Windows Explorer, expand, collapse and
        /// full screen.
        /// </summary>
        public const string IDS_REMOVE = "IDS_REMOVE";
        public const string IDS_ROTATE_LEFT = "IDS_ROTATE_LEFT";
        public const string IDS_ROTATE_RIGHT = "IDS_ROTATE_RIGHT";
        public const string IDS_OPEN_WITH_WINDOWS_EXPLORER = "IDS_OPEN_WITH_WINDOWS_EXPLORER";
        public const string IDS_EXPAND = "IDS_EXPAND";
        public const string IDS_COLLAPSE = "IDS_COLLAPSE";
        public const string IDS_FULL_SCREEN = "IDS_FULL_SCREEN";
        /// <summary>
        /// Keys for the limit note, open failure and import result; IDS_LIMIT_AMOUNT is declared
        /// separately below.
        /// </summary>
        public const string IDS_LIMIT_AMOUNT_NOTE = "IDS_LIMIT_AMOUNT_NOTE";
        public const string IDS_OPEN_FILE_FAILED = "IDS_OPEN_FILE_FAILED";
        public const string IDS_IMPORTFILE_RESULT = "IDS_IMPORTFILE_RESULT";
        /// <summary>
        /// Remove-all key and single- and two-image keys.
        /// </summary>
        public const string IDS_REMOVE_ALL = "IDS_REMOVE_ALL";
        public const string IDS_SINGLE_IMAGE = "IDS_SINGLE_IMAGE";
        public const string IDS_TWO_IMAGE = "IDS_TWO_IMAGE";
        /// <summary>
        /// Two section subtitles, the limit amount and a custom combo box entry.
        /// </summary>
        public const string IDS_SUBTITLE_SECTION1 = "IDS_SUBTITLE_SECTION1";
        public const string IDS_SUBTITLE_SECTION2 = "IDS_SUBTITLE_SECTION2";
        public const string IDS_LIMIT_AMOUNT = "IDS_LIMIT_AMOUNT";
        public const string IDS_COMBOX_ITEM_CUSTOM = "IDS_COMBOX_ITEM_CUSTOM";
        /// <summary>
        /// Face beauty label and two HEVC keys, one for a description and one for an open action.
        /// </summary>
        public const string IDS_FACE_BEAUTY = "IDS_FACE_BEAUTY";
        public const string IDS_HEVC_DESCRIPTION = "IDS_HEVC_DESCRIPTION";
        public const string IDS_HEVC_OPEN = "IDS_HEVC_OPEN";

        /// <summary>
        /// Flip keys for the horizontal and vertical axes.
        /// </summary>
        public const string IDS_FLIP_HORIZONTAL = "IDS_FLIP_HORIZONTAL";
        public const string IDS_FLIP_VERTICAL = "IDS_FLIP_VERTICAL";


        /// <summary>
        /// Editor and filters headings.
        /// </summary>
        public const string IDS_EDITOR = "IDS_EDITOR";
        public const string IDS_FILTERS = "IDS_FILTERS";
        /// <summary>
        /// Keys for auto exposure, color and enhance, plus straighten, crop and red-eye.
        /// </summary>
        public const string IDS_DLGMODIFYIMAGE_AUTO_EXPOSURE = "IDS_DLGMODIFYIMAGE_AUTO_EXPOSURE";
        public const string IDS_DLGMODIFYIMAGE_AUTO_COLOR = "IDS_DLGMODIFYIMAGE_AUTO_COLOR";
        public const string IDS_DLGMODIFYIMAGE_AUTO_ENHANCE = "IDS_DLGMODIFYIMAGE_AUTO_ENHANCE";
        public const string IDS_DLGMODIFYIMAGE_STRAIGHTEN2 = "IDS_DLGMODIFYIMAGE_STRAIGHTEN2";
        public const string IDS_CROP = "IDS_CROP";
        public const string IDS_REDEYE = "IDS_REDEYE";
        /// <summary>
        /// Enhance and adjust tab titles, reset, and adjustments from add flash through saturation.
        /// </summary>
        public const string IDS_DLGMODIFYIMAGE_TAB_ENHANCE = "IDS_DLGMODIFYIMAGE_TAB_ENHANCE";
        public const string IDS_DLGMODIFYIMAGE_TAB_ADJUST = "IDS_DLGMODIFYIMAGE_TAB_ADJUST";
        public const string IDS_DLGMODIFYIMAGE_RESET = "IDS_DLGMODIFYIMAGE_RESET";
        public const string IDS_DLGMODIFYIMAGE_ADD_FLASH = "IDS_DLGMODIFYIMAGE_ADD_FLASH";
        public const string IDS_DLGMODIFYIMAGE_REDUCE_BACKLIGHT = "IDS_DLGMODIFYIMAGE_REDUCE_BACKLIGHT";
        public const string IDS_DLGMODIFYIMAGE_WARMIFY = "IDS_DLGMODIFYIMAGE_WARMIFY";
        public const string IDS_DLGMODIFYIMAGE_SATURATION = "IDS_DLGMODIFYIMAGE_SATURATION";

        /// <summary>
        /// Crop option prompt, landscape and portrait keys, then apply.
        /// </summary>
        public const string IDS_DLGCROPIMAGE_SELECT_OPTION = "IDS_DLGCROPIMAGE_SELECT_OPTION";
        public const string IDS_IMAGEEDIT_ROTATECROP_LANDSCAPE = "IDS_IMAGEEDIT_ROTATECROP_LANDSCAPE";
        public const string IDS_IMAGEEDIT_ROTATECROP_PORTRAIT = "IDS_IMAGEEDIT_ROTATECROP_PORTRAIT";
        public const string IDS_APPLY = "IDS_APPLY";
        /// <summary>
        /// The twelve keys from here through IDS_CROP_PROPORTION_MODE_RATIO16X9 are passed to
        /// LocalizableDescription attributes on CropProportionMode members. Attribute arguments
        /// must be compile-time constants, so these must stay const. Custom and its alias Free
        /// share one value and therefore one key.
        /// </summary>
        public const string IDS_CROP_PROPORTION_MODE_CUSTOM = "IDS_CROP_PROPORTION_MODE_CUSTOM";
        public const string IDS_CROP_PROPORTION_MODE_ORIGINAL = "IDS_CROP_PROPORTION_MODE_ORIGINAL";
        public const string IDS_CROP_PROPORTION_MODE_RATIO5X8 = "IDS_CROP_PROPORTION_MODE_RATIO5X8";
        public const string IDS_CROP_PROPORTION_MODE_RATIO9X13 = "IDS_CROP_PROPORTION_MODE_RATIO9X13";
        public const string IDS_CROP_PROPORTION_MODE_RATIO10X15 = "IDS_CROP_PROPORTION_MODE_RATIO10X15";
        public const string IDS_CROP_PROPORTION_MODE_RATIO13X18 = "IDS_CROP_PROPORTION_MODE_RATIO13X18";
        public const string IDS_CROP_PROPORTION_MODE_RATIO20X25 = "IDS_CROP_PROPORTION_MODE_RATIO20X25";
        public const string IDS_CROP_PROPORTION_MODE_RATIOLETTER = "IDS_CROP_PROPORTION_MODE_RATIOLETTER";
        public const string IDS_CROP_PROPORTION_MODE_RATIOA4 = "IDS_CROP_PROPORTION_MODE_RATIOA4";
        public const string IDS_CROP_PROPORTION_MODE_SQUAREDISCCOVER = "IDS_CROP_PROPORTION_MODE_SQUAREDISCCOVER";
        public const string IDS_CROP_PROPORTION_MODE_RATIO4X3 = "IDS_CROP_PROPORTION_MODE_RATIO4X3";
        public const string IDS_CROP_PROPORTION_MODE_RATIO16X9 = "IDS_CROP_PROPORTION_MODE_RATIO16X9";
        /// <summary>
        /// Red-eye option prompt and its automatic choice.
        /// </summary>
        public const string IDS_DLGREDEYE_SELECT_OPTION = "IDS_DLGREDEYE_SELECT_OPTION";
        public const string IDS_DLGREDEYE_SELECT_OPTION_AUTO = "IDS_DLGREDEYE_SELECT_OPTION_AUTO";
        /// <summary>
        /// Close, undo and redo captions.
        /// </summary>
        public const string IDS_CLOSE = "IDS_CLOSE";
        public const string IDS_UNDO = "IDS_UNDO";
        public const string IDS_REDO = "IDS_REDO";
        /// <summary>
        /// Undo and redo step keys plus the automatic red-eye key; the _X suffix is part of the key
        /// text itself.
        /// </summary>
        public const string IDS_IMAGEEDIT_UNDO_STEP_X = "IDS_IMAGEEDIT_UNDO_STEP_X";
        public const string IDS_IMAGEEDIT_REDO_STEP_X = "IDS_IMAGEEDIT_REDO_STEP_X";
        public const string IDS_IMAGEEDIT_REDEYE_AUTO = "IDS_IMAGEEDIT_REDEYE_AUTO";
        /// <summary>
        /// RAW description key.
        /// </summary>
        public const string IDS_RAW_DESCRIPTION = "IDS_RAW_DESCRIPTION";

        /// <summary>
        /// IDS_TEXT and IDS_CLIP_ART are named like the Text and ClipArt members of AttachmentMode.
        /// </summary>
        public const string IDS_ATTACHMENTS = "IDS_ATTACHMENTS";
        public const string IDS_TEXT = "IDS_TEXT";
        public const string IDS_CLIP_ART = "IDS_CLIP_ART";
        /// <summary>
        /// Keys for text entry, position, X and Y offsets, a pixel unit label and rotation.
        /// </summary>
        public const string IDS_ADD_TEXT = "IDS_ADD_TEXT";
        public const string IDS_INPUT_TEXT = "IDS_INPUT_TEXT";
        public const string IDS_POSITION = "IDS_POSITION";
        public const string IDS_OFFSET_X = "IDS_OFFSET_X";
        public const string IDS_OFFSET_Y = "IDS_OFFSET_Y";
        public const string IDS_PX = "IDS_PX";
        public const string IDS_ROTATION = "IDS_ROTATION";
        /// <summary>
        /// Keys for bubbles, fields, frames, lines and vignettes.
        /// </summary>
        public const string IDS_BUBBLES = "IDS_BUBBLES";
        public const string IDS_FIELDS = "IDS_FIELDS";
        public const string IDS_FRAMES = "IDS_FRAMES";
        public const string IDS_LINES = "IDS_LINES";
        public const string IDS_VIGNETTES = "IDS_VIGNETTES";
        /// <summary>
        /// Alignment keys; IDS_CENTER lacks the ALIGN_ prefix that its neighbors carry.
        /// </summary>
        public const string IDS_ALIGN_LEFT = "IDS_ALIGN_LEFT";
        public const string IDS_CENTER = "IDS_CENTER";
        public const string IDS_ALIGN_RIGHT = "IDS_ALIGN_RIGHT";
        /// <summary>
        /// Font style keys from regular through strikeout.
        /// </summary>
        public const string IDS_REGULAR = "IDS_REGULAR";
        public const string IDS_ITALIC = "IDS_ITALIC";
        public const string IDS_BOLD = "IDS_BOLD";
        public const string IDS_UNDERLINE = "IDS_UNDERLINE";
        public const string IDS_STRIKEOUT = "IDS_STRIKEOUT";
        /// <summary>
        /// Filling, outline and shadow keys.
        /// </summary>
        public const string IDS_FILLING = "IDS_FILLING";
        public const string IDS_OUTLINE = "IDS_OUTLINE";
        public const string IDS_SHADOW = "IDS_SHADOW";
        /// <summary>
        /// Copy, paste and stacking-order keys; the front and back pair are named like
        /// UndoType.MoveToFront and MoveToBack.
        /// </summary>
        public const string IDS_COPY = "IDS_COPY";
        public const string IDS_PASTE = "IDS_PASTE";
        public const string IDS_BRING_TO_FRONT = "IDS_BRING_TO_FRONT";
        public const string IDS_SEND_TO_BACK = "IDS_SEND_TO_BACK";
        /// <summary>
        /// Sample text key and the X and Y labels.
        /// </summary>
        public const string IDS_SAMPLE_TEXT = "IDS_SAMPLE_TEXT";
        public const string IDS_X = "IDS_X";
        public const string IDS_Y = "IDS_Y";
        /// <summary>
        /// Blur key, then LUT file keys for opening, filtering and selecting.
        /// </summary>
        public const string IDS_BLUR = "IDS_BLUR";
        public const string IDS_OPEN_LUT_FILE = "IDS_OPEN_LUT_FILE";
        public const string IDS_LUT_FILE = "IDS_LUT_FILE";
        public const string IDS_SELECT_LUT = "IDS_SELECT_LUT";
        /// <summary>
        /// None and arrow keys, followed by the masks, love, emoji, news and presets keys.
        /// </summary>
        public const string IDS_NONE = "IDS_NONE";
        public const string IDS_ARROW = "IDS_ARROW";
        public const string IDS_MASKS = "IDS_MASKS";
        public const string IDS_LOVE = "IDS_LOVE";
        public const string IDS_EMOJI = "IDS_EMOJI";
        public const string IDS_NEWS = "IDS_NEWS";
        public const string IDS_PRESETS = "IDS_PRESETS";

        /// <summary>
        /// Keys for free-use and sign-in prompts, save error, refresh and account entries.
        /// </summary>
        public const string IDS_FREE_FULL_FEATURE = "IDS_FREE_FULL_FEATURE";
        public const string IDS_FREE_INFORMATION = "IDS_FREE_INFORMATION";
        public const string IDS_FREE_CONTINUE = "IDS_FREE_CONTINUE";
        public const string IDS_FREE_SIGN_IN_NOW = "IDS_FREE_SIGN_IN_NOW";
        public const string IDS_SAVE_FILE_ERROR = "IDS_SAVE_FILE_ERROR";
        public const string IDS_REFRESH = "IDS_REFRESH";
        public const string IDS_MY_ACCOUNT = "IDS_MY_ACCOUNT";
        public const string IDS_SIGN_IN = "IDS_SIGN_IN";
        public const string IDS_FREE_ELLEMEX_START = "IDS_FREE_ELLEMEX_START";
        /// <summary>
        /// Labels for AI processing and edit.
        /// </summary>
        public const string IDS_AI_PROCESSING = "IDS_AI_PROCESSING";
        public const string IDS_EDIT = "IDS_EDIT";
        //AI models
        public const string IDS_AI_PHOTO_RESTORATION  = "IDS_AI_PHOTO_RESTORATION";
        public const string IDS_AI_PHOTO_ENHANCE      = "IDS_AI_PHOTO_ENHANCE";
        public const string IDS_AI_OTHERS             = "IDS_AI_OTHERS";



        /// <summary>
        /// Keys for the individual AI operations: scratch fix, colorize, face enhance and image
        /// denoise.
        /// </summary>
        public const string IDS_AI_SCRATCH_FIX = "IDS_AI_SCRATCH_FIX";
        public const string IDS_AI_COLORIZE = "IDS_AI_COLORIZE";
        public const string IDS_AI_FACE_ENHANCE = "IDS_AI_FACE_ENHANCE";
        public const string IDS_AI_IMAGE_DENOISE = "IDS_AI_IMAGE_DENOISE";
        //AI processing
        public const string IDS_AI_REMOVEBACKGROUND = "IDS_AI_REMOVEBACKGROUND";
        public const string IDS_PROCESS = "IDS_PROCESS";
        public const string IDS_PROCESSING = "IDS_PROCESSING";
        public const string IDS_PROCESS_COST = "IDS_PROCESS_COST";

        /// <summary>
        /// Keys for unavailable internet, retry and the sign-in description.
        /// </summary>
        public const string IDS_INTERNET_UNAVAILABLE = "IDS_INTERNET_UNAVAILABLE";
        public const string IDS_RETRY = "IDS_RETRY";
        public const string IDS_SIGN_IN_DESCRIPTION = "IDS_SIGN_IN_DESCRIPTION";
        /// <summary>
        /// Purchase prompt and task failure key.
        /// </summary>
        public const string IDS_PURCHASE_MORE = "IDS_PURCHASE_MORE";
        public const string  IDS_TASK_FILED = "IDS_TASK_FILED";
        /// <summary>
        /// Upload and download status keys for failure, retry and progress.
        /// </summary>
        public const string  IDS_UPLOAD_IMAGE_FAILED = "IDS_UPLOAD_IMAGE_FAILED";
        public const string  IDS_UPLOADING_IMAGE = "IDS_UPLOADING_IMAGE";
        public const string  IDS_DOWNLOAD_IMAGE_FAILED = "IDS_DOWNLOAD_IMAGE_FAILED";
        public const string  IDS_DOWNLOAD_AGAIN = "IDS_DOWNLOAD_AGAIN";
        public const string  IDS_DOWNLOADING_IMAGE = "IDS_DOWNLOADING_IMAGE";
        /// <summary>
        /// Keys for processing failure, percentage, pending task, insufficient credits and account
        /// sign-in.
        /// </summary>
        public const string  IDS_PROCESS_IMAGE_FAILED = "IDS_PROCESS_IMAGE_FAILED";
        public const string  IDS_PROCESS_IMAGE_PERCENTAGE = "IDS_PROCESS_IMAGE_PERCENTAGE";
        public const string  IDS_PROCESS_TASK_PENDING = "IDS_PROCESS_TASK_PENDING";
        public const string  IDS_NO_ENOUGH_CREDITS = "IDS_NO_ENOUGH_CREDITS";
        public const string  IDS_SIGN_IN_ELLEMEX_ACCOUNT = "IDS_SIGN_IN_ELLEMEX_ACCOUNT";
        /// <summary>
        /// Token expiry and connection problem keys, plus continue and get.
        /// </summary>
        public const string  IDS_TOKEN_EXPIRED = "IDS_TOKEN_EXPIRED";
        public const string  IDS_CHECK_INTERNET_CONNECTION = "IDS_CHECK_INTERNET_CONNECTION";
        public const string  IDS_SERVER_CONNECTION_LOST = "IDS_SERVER_CONNECTION_LOST";
        public const string  IDS_CONTINUE = "IDS_CONTINUE";
        public const string  IDS_GET = "IDS_GET";
        /// <summary>
        /// Maximum AI image size note, already-signed-in key, notice and agreement messages, and
        /// apply LUT.
        /// </summary>
        public const string IDS_AI_IMAGE_SIZE_MAX_CONSTRAINT_IN_PX = "IDS_AI_IMAGE_SIZE_MAX_CONSTRAINT_IN_PX";
        public const string IDS_ALREADY_SIGNED_IN = "IDS_ALREADY_SIGNED_IN";
        public const string IDS_IMPORTANT_NOTICE = "IDS_IMPORTANT_NOTICE";
        public const string IDS_USER_AGREEMENT_MESSAGE = "IDS_USER_AGREEMENT_MESSAGE";
        public const string IDS_APPLY_LUT = "IDS_APPLY_LUT";
        
        /// <summary>
        /// Keys for loading, sign-out, export and the AI agreement message.
        /// </summary>
        public const string IDS_LOADING = "IDS_LOADING";
        public const string IDS_SIGN_OUT = "IDS_SIGN_OUT";
        public const string IDS_EXPORT_TO = "IDS_EXPORT_TO";
        public const string IDS_USER_AI_AGREEMENT_MESSAGE = "IDS_USER_AI_AGREEMENT_MESSAGE";
        /// <summary>
        /// Service update and required update notices, followed by high-demand texts and their
        /// acknowledgement.
        /// </summary>
        public const string IDS_AI_SERVICES_UPDATE = "IDS_AI_SERVICES_UPDATE";
        public const string IDS_UPDATE_REQUIRED = "IDS_UPDATE_REQUIRED";
        public const string IDS_THANKS_FOR_YOUR_PATIENCE = "IDS_THANKS_FOR_YOUR_PATIENCE";
        public const string IDS_SERVER_IN_HIGH_DEMAND = "IDS_SERVER_IN_HIGH_DEMAND";
        public const string IDS_TRY_AGAIN_LATER = "IDS_TRY_AGAIN_LATER";
        public const string IDS_GOT_IT = "IDS_GOT_IT";
        
        /// <summary>
        /// A second high-demand key, then service busy, more and help.
        /// </summary>
        public const string IDS_SERVER_IN_HIGH_DEMAND_2 = "IDS_SERVER_IN_HIGH_DEMAND_2";
        public const string IDS_SERVICE_IS_BUSY = "IDS_SERVICE_IS_BUSY";
        public const string IDS_MORE = "IDS_MORE";
        public const string IDS_HELP = "IDS_HELP";
    }
}
