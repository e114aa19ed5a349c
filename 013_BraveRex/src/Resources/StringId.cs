/*
 * Gathers the keys the program uses to fetch user-facing text, as compile-time constants whose
 * values repeat their own names letter for letter. Callers name a constant instead of writing a
 * literal, so a mistyped key fails to compile instead of failing quietly at lookup time. Being
 * const, each value is copied into the calling code when it is built, and being internal, the keys
 * are visible only inside this assembly. The class holds no state and no methods, so there is no
 * call order to keep and nothing to initialize.
 */
namespace BraveRex.Resources
{
    /// <summary>
    /// Static, so it cannot be instantiated and members are reached as StringId.Name. No two
    /// members can share a value, because each value equals its member name and C# forbids two
    /// members with the same name in one class.
    /// </summary>
    internal static class StringId
	{
		/// <summary>
		/// Because the value equals the name, nameof(IDS_APPLICATION_TITLE) yields the same string
		/// today, but only the constant keeps pointing at the right key if a value here is ever
		/// edited.
		/// </summary>
		public const string IDS_APPLICATION_TITLE = "IDS_APPLICATION_TITLE";

		/// <summary>
		/// The IDS_BUTTON_ prefix groups these keys by name only; nothing in the class enforces the
		/// grouping, and more IDS_BUTTON_ keys appear much further down.
		/// </summary>
		public const string IDS_BUTTON_SELECT = "IDS_BUTTON_SELECT";

		public const string IDS_BUTTON_ANALYZE = "IDS_BUTTON_ANALYZE";

		public const string IDS_BUTTON_AI_TAGS = "IDS_BUTTON_AI_TAGS";

		public const string IDS_BUTTON_ABOUT = "IDS_BUTTON_ABOUT";

		/// <summary>
		/// IDS_PANEL_DETECTED_AI_TAGS and IDS_DETECTED_AI_TAGS further down are different keys, so
		/// changing the text behind one leaves the other untouched.
		/// </summary>
		public const string IDS_PANEL_DETECTED_AI_TAGS = "IDS_PANEL_DETECTED_AI_TAGS";

		public const string IDS_PANEL_SAVE_TAGS = "IDS_PANEL_SAVE_TAGS";

		public const string IDS_WELCOME_TITLE = "IDS_WELCOME_TITLE";

		/// <summary>
		/// The numbered steps are three separate keys; nothing here orders or joins them, so the
		/// order in which they are shown is decided outside this class.
		/// </summary>
		public const string IDS_WELCOME_STEP1 = "IDS_WELCOME_STEP1";

		public const string IDS_WELCOME_STEP2 = "IDS_WELCOME_STEP2";

		public const string IDS_WELCOME_STEP3 = "IDS_WELCOME_STEP3";

		public const string IDS_FOLDER_SELECTED = "IDS_FOLDER_SELECTED";

		/// <summary>
		/// These update keys and the later IDS_UPDATE_NEW_VERSION_ ones are independent strings,
		/// and renaming one set does not affect the other.
		/// </summary>
		public const string IDS_UPDATE = "IDS_UPDATE";

		public const string IDS_OPTIONAL_UPDATE_MESSAGE = "IDS_OPTIONAL_UPDATE_MESSAGE";

		public const string IDS_NOT_NOW = "IDS_NOT_NOW";

		public const string IDS_FORCE_UPDATE_MESSAGE = "IDS_FORCE_UPDATE_MESSAGE";

		public const string IDS_UPDATE_NOW = "IDS_UPDATE_NOW";

		/// <summary>
		/// IDS_EXTRACT_INSTALL_MESSAGE is a single key; any values inserted into its text are
		/// supplied outside this class.
		/// </summary>
		public const string IDS_EXTRACT_INSTALL_MESSAGE = "IDS_EXTRACT_INSTALL_MESSAGE";

		/// <summary>
		/// The IDS_STRING_ keys name objects, scenes and activities. They are split across several
		/// runs and are not sorted as a whole, and because lookups go by value, their position in
		/// the class carries no meaning.
		/// </summary>
		public const string IDS_STRING_BRIDGE = "IDS_STRING_BRIDGE";

		public const string IDS_STRING_CASTLE = "IDS_STRING_CASTLE";

		public const string IDS_STRING_CHAIR = "IDS_STRING_CHAIR";

		public const string IDS_STRING_COFFEE = "IDS_STRING_COFFEE";

		public const string IDS_STRING_ELEPHANT = "IDS_STRING_ELEPHANT";

		public const string IDS_STRING_FLOWER = "IDS_STRING_FLOWER";

		public const string IDS_STRING_FOREST = "IDS_STRING_FOREST";

		public const string IDS_STRING_HOUSE = "IDS_STRING_HOUSE";

		public const string IDS_STRING_INVOICE = "IDS_STRING_INVOICE";

		public const string IDS_STRING_KIDS = "IDS_STRING_KIDS";

		public const string IDS_STRING_LION = "IDS_STRING_LION";

		public const string IDS_STRING_MOTORBIKE = "IDS_STRING_MOTORBIKE";

		public const string IDS_STRING_MOUNTAIN = "IDS_STRING_MOUNTAIN";

		public const string IDS_STRING_ORANGE = "IDS_STRING_ORANGE";

		public const string IDS_STRING_PALACE = "IDS_STRING_PALACE";

		public const string IDS_STRING_RAINY = "IDS_STRING_RAINY";

		public const string IDS_STRING_SEA = "IDS_STRING_SEA";

		public const string IDS_STRING_SELFIE = "IDS_STRING_SELFIE";

		public const string IDS_STRING_SPORTS_CAR = "IDS_STRING_SPORTS_CAR";

		public const string IDS_STRING_SWIM = "IDS_STRING_SWIM";

		public const string IDS_STRING_TABLE = "IDS_STRING_TABLE";

		public const string IDS_STRING_TENNIS = "IDS_STRING_TENNIS";

		public const string IDS_STRING_TREE = "IDS_STRING_TREE";

		public const string IDS_STRING_WEDDING = "IDS_STRING_WEDDING";

		/// <summary>
		/// A second sorted run of IDS_STRING_ keys starts here, after the first run ends at
		/// WEDDING. A new key can be added anywhere in the class without shifting any existing one.
		/// </summary>
		public const string IDS_STRING_AIRPLANE = "IDS_STRING_AIRPLANE";

		public const string IDS_STRING_APPLE = "IDS_STRING_APPLE";

		public const string IDS_STRING_BABY = "IDS_STRING_BABY";

		public const string IDS_STRING_BANANA = "IDS_STRING_BANANA";

		public const string IDS_STRING_BARCODE = "IDS_STRING_BARCODE";

		public const string IDS_STRING_BEACH = "IDS_STRING_BEACH";

		public const string IDS_STRING_BICYCLE = "IDS_STRING_BICYCLE";

		public const string IDS_STRING_BIRD = "IDS_STRING_BIRD";

		public const string IDS_STRING_BUS = "IDS_STRING_BUS";

		public const string IDS_STRING_BUSINESSCARD = "IDS_STRING_BUSINESSCARD";

		public const string IDS_STRING_CAKE = "IDS_STRING_CAKE";

		public const string IDS_STRING_CAR = "IDS_STRING_CAR";

		public const string IDS_STRING_CAT = "IDS_STRING_CAT";

		public const string IDS_STRING_CHURCH = "IDS_STRING_CHURCH";

		public const string IDS_STRING_CLOUDY = "IDS_STRING_CLOUDY";

		public const string IDS_STRING_DEER = "IDS_STRING_DEER";

		public const string IDS_STRING_DOG = "IDS_STRING_DOG";

		public const string IDS_STRING_FISH = "IDS_STRING_FISH";

		public const string IDS_STRING_GRASSLAND = "IDS_STRING_GRASSLAND";

		public const string IDS_STRING_NIGHT = "IDS_STRING_NIGHT";

		public const string IDS_STRING_PIZZA = "IDS_STRING_PIZZA";

		public const string IDS_STRING_PORTRAIT = "IDS_STRING_PORTRAIT";

		public const string IDS_STRING_RIVER_LAKE = "IDS_STRING_RIVER_LAKE";

		public const string IDS_STRING_SKY = "IDS_STRING_SKY";

		public const string IDS_STRING_SKYSCRAPER = "IDS_STRING_SKYSCRAPER";

		public const string IDS_STRING_SNOW = "IDS_STRING_SNOW";

		public const string IDS_STRING_SOCCER = "IDS_STRING_SOCCER";

		public const string IDS_STRING_STREET = "IDS_STRING_STREET";

		public const string IDS_STRING_SUNRISE_SUNSET = "IDS_STRING_SUNRISE_SUNSET";

		public const string IDS_STRING_TEMPLE = "IDS_STRING_TEMPLE";

		public const string IDS_STRING_TRAIN = "IDS_STRING_TRAIN";

		public const string IDS_STRING_VALLEY = "IDS_STRING_VALLEY";

		public const string IDS_STRING_DISH = "IDS_STRING_DISH";

		/// <summary>
		/// IDS_STRING_PERSON is a separate key from the IDS_TAGS_ person keys near the end, so each
		/// can carry different text.
		/// </summary>
		public const string IDS_STRING_PERSON = "IDS_STRING_PERSON";

		/// <summary>
		/// IDS_FOUND and IDS_IMAGES each hold a single word. Any phrase built from them, for
		/// example with a count in between, is put together outside this class.
		/// </summary>
		public const string IDS_LOOKING_FOR_IMAGES = "IDS_LOOKING_FOR_IMAGES";

		public const string IDS_FOUND = "IDS_FOUND";

		public const string IDS_IMAGES = "IDS_IMAGES";

		public const string IDS_OK = "IDS_OK";

		/// <summary>
		/// IDS_EXPIRED has no matching key nearby; the trial and free keys further down are
		/// separate entries.
		/// </summary>
		public const string IDS_EXPIRED = "IDS_EXPIRED";

		public const string IDS_SELECT_YOUR_IMAGE_FOLDER = "IDS_SELECT_YOUR_IMAGE_FOLDER";

		public const string IDS_NO_IMAGES = "IDS_NO_IMAGES";

		public const string IDS_CHANGE_FOLDER = "IDS_CHANGE_FOLDER";

		public const string IDS_UNSAVE_TAGS = "IDS_UNSAVE_TAGS";

		/// <summary>
		/// IDS_SAVE_TAGS_MESSAGE, IDS_SAVE_TAGS_MESSAGE1 and IDS_SAVE_TAGS_MESSAGE2 are three
		/// distinct keys; the numeric suffix is part of the key text, not an index.
		/// </summary>
		public const string IDS_SAVE_TAGS_MESSAGE = "IDS_SAVE_TAGS_MESSAGE";

		/// <summary>
		/// IDS_NO and IDS_YES are plain separate keys; the BETA_YES and BETA_NO pair further down
		/// does not reuse them.
		/// </summary>
		public const string IDS_NO = "IDS_NO";

		public const string IDS_YES = "IDS_YES";

		public const string IDS_CANCEL_JOB_MESSAGE = "IDS_CANCEL_JOB_MESSAGE";

		/// <summary>
		/// Code refers to this key by this exact spelling, and because the value copies the name,
		/// respelling the name and the value together changes the key that is looked up.
		/// </summary>
		public const string IDS_CANCLE_ANALYZE = "IDS_CANCLE_ANALYZE";

		public const string IDS_DETECTED_AI_TAGS = "IDS_DETECTED_AI_TAGS";

		public const string IDS_SELECT = "IDS_SELECT";

		public const string IDS_SELECT_ALL = "IDS_SELECT_ALL";

		public const string IDS_CANCEL = "IDS_CANCEL";

		public const string IDS_SAVE_TAGS_MESSAGE1 = "IDS_SAVE_TAGS_MESSAGE1";

		/// <summary>
		/// MEDIAHOME is spelled this way here and in IDS_MANAGE_TAGS_IN_MEDIAHOME and
		/// IDS_IN_MEDIAHOME, but differently in IDS_CLOSE_MEDAIHOME_MESSAGE, so a text search for
		/// one spelling misses the other.
		/// </summary>
		public const string IDS_VIEW_IN_MEDIAHOME = "IDS_VIEW_IN_MEDIAHOME";

		public const string IDS_SAVE_TAGS_MESSAGE2 = "IDS_SAVE_TAGS_MESSAGE2";

		public const string IDS_NEVER_SHOW_ME_AGAIN = "IDS_NEVER_SHOW_ME_AGAIN";

		public const string IDS_COPY_FILES = "IDS_COPY_FILES";

		/// <summary>
		/// IDS_SELECT_ALL and IDS_UNSELECT_ALL are separate keys, so neither label is derived from
		/// the other.
		/// </summary>
		public const string IDS_UNSELECT_ALL = "IDS_UNSELECT_ALL";

		public const string IDS_NO_TAGS_FOUND = "IDS_NO_TAGS_FOUND";

		public const string IDS_FOUND_TAGS = "IDS_FOUND_TAGS";

		public const string IDS_BUSY_MESSAGE = "IDS_BUSY_MESSAGE";

		public const string IDS_MARKET = "IDS_MARKET";

		public const string IDS_SIMPLY_WAIT = "IDS_SIMPLY_WAIT";

		public const string IDS_BROWSE_DIALOG_TITLE = "IDS_BROWSE_DIALOG_TITLE";

		public const string IDS_ALL = "IDS_ALL";

		/// <summary>
		/// IDS_KNOWHOW and IDS_ELLEMEX_KNOWHOW further down are different keys with no shared
		/// value.
		/// </summary>
		public const string IDS_KNOWHOW = "IDS_KNOWHOW";

		public const string IDS_SCANNING_CURRENT = "IDS_SCANNING_CURRENT";

		public const string IDS_OPEN_WITH_EXPLORER = "IDS_OPEN_WITH_EXPLORER";

		public const string IDS_BUTTON_STEPS = "IDS_BUTTON_STEPS";

		public const string IDS_BUTTON_RESOURCES = "IDS_BUTTON_RESOURCES";

		public const string IDS_BUTTON_MANAGE = "IDS_BUTTON_MANAGE";

		public const string IDS_BUTTON_OPTIONS = "IDS_BUTTON_OPTIONS";

		public const string IDS_DOWNLOAD_NOW = "IDS_DOWNLOAD_NOW";

		public const string IDS_ELLEMEX = "IDS_ELLEMEX";

		public const string IDS_AI_PHOTO_TAGGER = "IDS_AI_PHOTO_TAGGER";

		public const string IDS_WELCOME = "IDS_WELCOME";

		public const string IDS_ENTER_EMAIL_MESSAGE = "IDS_ENTER_EMAIL_MESSAGE";

		public const string IDS_SUBMIT_NOW = "IDS_SUBMIT_NOW";

		public const string IDS_DONOT_SUPPORT_MESSAGE1 = "IDS_DONOT_SUPPORT_MESSAGE1";

		public const string IDS_DONOT_SUPPORT_MESSAGE2 = "IDS_DONOT_SUPPORT_MESSAGE2";

		public const string IDS_MANAGE_TAGS_IN_MEDIAHOME = "IDS_MANAGE_TAGS_IN_MEDIAHOME";

		/// <summary>
		/// Keep this spelling exactly as written: callers and the value both use it, so it must
		/// match letter for letter wherever the text is stored.
		/// </summary>
		public const string IDS_CLOSE_MEDAIHOME_MESSAGE = "IDS_CLOSE_MEDAIHOME_MESSAGE";

		public const string IDS_DONOT_SUPPORT = "IDS_DONOT_SUPPORT";

		public const string IDS_IN_MEDIAHOME = "IDS_IN_MEDIAHOME";

		/// <summary>
		/// The WELCOME2_ keys are a second, independent set alongside the WELCOME_ keys and share
		/// no value with them.
		/// </summary>
		public const string IDS_WELCOME2_TITLE = "IDS_WELCOME2_TITLE";

		public const string IDS_WELCOME2_STEP1 = "IDS_WELCOME2_STEP1";

		public const string IDS_WELCOME2_STEP2 = "IDS_WELCOME2_STEP2";

		public const string IDS_WELCOME2_STEP3 = "IDS_WELCOME2_STEP3";

		public const string IDS_VIEW = "IDS_VIEW";

		public const string IDS_WHATS_NEW = "IDS_WHATS_NEW";

		public const string IDS_SUBSCRIBE_TITLE = "IDS_SUBSCRIBE_TITLE";

		/// <summary>
		/// The four numbered subscribe messages are separate keys; nothing in the class joins them
		/// or fixes how many are shown.
		/// </summary>
		public const string IDS_SUBSCRIBE_MESSAGE1 = "IDS_SUBSCRIBE_MESSAGE1";

		public const string IDS_SUBSCRIBE_MESSAGE2 = "IDS_SUBSCRIBE_MESSAGE2";

		public const string IDS_SUBSCRIBE_MESSAGE3 = "IDS_SUBSCRIBE_MESSAGE3";

		public const string IDS_SUBSCRIBE_MESSAGE4 = "IDS_SUBSCRIBE_MESSAGE4";

		public const string IDS_MESSAGE_SELECTFOLDER = "IDS_MESSAGE_SELECTFOLDER";

		/// <summary>
		/// Hours, minutes and seconds each have their own key; formatting a duration from them
		/// happens outside this class.
		/// </summary>
		public const string IDS_HOURS = "IDS_HOURS";

		public const string IDS_MINUTES = "IDS_MINUTES";

		public const string IDS_SECONDS = "IDS_SECONDS";

		/// <summary>
		/// IDS_DETECT_TIME is distinct from IDS_SCENE_DETECT_TIME and IDS_TEXT_DETECT_TIME further
		/// down, so each of the three can be worded differently.
		/// </summary>
		public const string IDS_DETECT_TIME = "IDS_DETECT_TIME";

		public const string IDS_BUTTON_ADD = "IDS_BUTTON_ADD";

		public const string IDS_ANALYZE_SENSITIVITY = "IDS_ANALYZE_SENSITIVITY";

		public const string IDS_AUTO_CATEGORIZATION = "IDS_AUTO_CATEGORIZATION";

		public const string IDS_BUTTON_HOME = "IDS_BUTTON_HOME";

		public const string IDS_GO_HOME_CONFIRM = "IDS_GO_HOME_CONFIRM";

		/// <summary>
		/// A third run of IDS_STRING_ keys begins here, again sorted only within the run.
		/// </summary>
		public const string IDS_STRING_AMERICAN_FOOTBALL = "IDS_STRING_AMERICAN_FOOTBALL";

		public const string IDS_STRING_BARBECUE = "IDS_STRING_BARBECUE";

		public const string IDS_STRING_BED = "IDS_STRING_BED";

		public const string IDS_STRING_BEER = "IDS_STRING_BEER";

		public const string IDS_STRING_BENCH = "IDS_STRING_BENCH";

		public const string IDS_STRING_BIRTHDAY = "IDS_STRING_BIRTHDAY";

		public const string IDS_STRING_BOOKCASE = "IDS_STRING_BOOKCASE";

		public const string IDS_STRING_CHRISTMAS = "IDS_STRING_CHRISTMAS";

		public const string IDS_STRING_COLA = "IDS_STRING_COLA";

		public const string IDS_STRING_COCKTAIL = "IDS_STRING_COCKTAIL";

		public const string IDS_STRING_CONCERT = "IDS_STRING_CONCERT";

		public const string IDS_STRING_COUCH = "IDS_STRING_COUCH";

		public const string IDS_STRING_DESSERT = "IDS_STRING_DESSERT";

		public const string IDS_STRING_FASHION_SHOW = "IDS_STRING_FASHION_SHOW";

		public const string IDS_STRING_FAST_FOOD = "IDS_STRING_FAST_FOOD";

		public const string IDS_STRING_FIREWORK = "IDS_STRING_FIREWORK";

		public const string IDS_STRING_GOLF = "IDS_STRING_GOLF";

		public const string IDS_STRING_GRAPE = "IDS_STRING_GRAPE";

		public const string IDS_STRING_HARE = "IDS_STRING_HARE";

		public const string IDS_STRING_JUICE = "IDS_STRING_JUICE";

		public const string IDS_STRING_LEMON = "IDS_STRING_LEMON";

		public const string IDS_STRING_MANGO = "IDS_STRING_MANGO";

		public const string IDS_STRING_PEACH = "IDS_STRING_PEACH";

		public const string IDS_STRING_PEAR = "IDS_STRING_PEAR";

		public const string IDS_STRING_PINEAPPLE = "IDS_STRING_PINEAPPLE";

		public const string IDS_STRING_QR_CODE = "IDS_STRING_QR_CODE";

		public const string IDS_STRING_RUNNING = "IDS_STRING_RUNNING";

		public const string IDS_STRING_SALAD = "IDS_STRING_SALAD";

		public const string IDS_STRING_STRAWBERRY = "IDS_STRING_STRAWBERRY";

		public const string IDS_STRING_TOMATO = "IDS_STRING_TOMATO";

		public const string IDS_STRING_TOWER = "IDS_STRING_TOWER";

		public const string IDS_STRING_WATERCRAFT = "IDS_STRING_WATERCRAFT";

		public const string IDS_STRING_WINE = "IDS_STRING_WINE";

		/// <summary>
		/// A short fourth run of IDS_STRING_ keys follows; VOLLEYBALL, DRINK and SOFT_DRINK sit
		/// further down among unrelated keys, so find every label by its prefix, not by its
		/// position.
		/// </summary>
		public const string IDS_STRING_BASKETBALL = "IDS_STRING_BASKETBALL";

		public const string IDS_STRING_CAMPING = "IDS_STRING_CAMPING";

		public const string IDS_STRING_CATTLE = "IDS_STRING_CATTLE";

		public const string IDS_STRING_HIKING = "IDS_STRING_HIKING";

		public const string IDS_STRING_HORSE = "IDS_STRING_HORSE";

		public const string IDS_STRING_PLAYGROUND = "IDS_STRING_PLAYGROUND";

		public const string IDS_STRING_RAINBOW = "IDS_STRING_RAINBOW";

		public const string IDS_THANKS_FOR_USING_ELLEMEX = "IDS_THANKS_FOR_USING_ELLEMEX";

		public const string IDS_LAUNCH_START_MESSAGE = "IDS_LAUNCH_START_MESSAGE";

		public const string IDS_BUTTON_ELLEMEX_START = "IDS_BUTTON_ELLEMEX_START";

		/// <summary>
		/// The two trial messages are separate keys, and IDS_UPGRADE follows as its own key.
		/// </summary>
		public const string IDS_TRIAL_MESSAGE1 = "IDS_TRIAL_MESSAGE1";

		public const string IDS_TRIAL_MESSAGE2 = "IDS_TRIAL_MESSAGE2";

		public const string IDS_UPGRADE = "IDS_UPGRADE";

		public const string IDS_STRING_VOLLEYBALL = "IDS_STRING_VOLLEYBALL";

		public const string IDS_STRING_DRINK = "IDS_STRING_DRINK";

		public const string IDS_UPDATE_NEW_VERSION_IS_AVAILABLE = "IDS_UPDATE_NEW_VERSION_IS_AVAILABLE";

		public const string IDS_UPDATE_NEW_VERSION_TITLE = "IDS_UPDATE_NEW_VERSION_TITLE";

		public const string IDS_UPDATE_SKIP = "IDS_UPDATE_SKIP";

		public const string IDS_BUTTON_STATUS = "IDS_BUTTON_STATUS";

		/// <summary>
		/// The OPTIONS keys cover ignore, sensitivity, theme and size. Each level and theme choice
		/// has its own key, and any link between a setting and its label lives outside this class.
		/// </summary>
		public const string IDS_OPTIONS_IGNORE = "IDS_OPTIONS_IGNORE";

		public const string IDS_OPTIONS_SENSITIVITY = "IDS_OPTIONS_SENSITIVITY";

		public const string IDS_OPTIONS_THEME = "IDS_OPTIONS_THEME";

		public const string IDS_OPTIONS_SIZE_KB = "IDS_OPTIONS_SIZE_KB";

		/// <summary>
		/// The three sensitivity levels are separate keys; nothing here maps them to numeric
		/// thresholds.
		/// </summary>
		public const string IDS_OPTIONS_SENSITIVITY_HIGH = "IDS_OPTIONS_SENSITIVITY_HIGH";

		public const string IDS_OPTIONS_SENSITIVITY_MEDIUM = "IDS_OPTIONS_SENSITIVITY_MEDIUM";

		public const string IDS_OPTIONS_SENSITIVITY_LOW = "IDS_OPTIONS_SENSITIVITY_LOW";

		public const string IDS_OPTIONS_THEME_LIGHT = "IDS_OPTIONS_THEME_LIGHT";

		public const string IDS_OPTIONS_THEME_DARK = "IDS_OPTIONS_THEME_DARK";

		/// <summary>
		/// IDS_B2B_ON and IDS_B2B_OFF are two separate keys, not one key with a parameter.
		/// </summary>
		public const string IDS_B2B_TITLE = "IDS_B2B_TITLE";

		public const string IDS_B2B_ON = "IDS_B2B_ON";

		public const string IDS_B2B_OFF = "IDS_B2B_OFF";

		public const string IDS_ENTER = "IDS_ENTER";

		public const string IDS_STRING_SOFT_DRINK = "IDS_STRING_SOFT_DRINK";

		public const string IDS_EXPORT_AI_TAG_LIST = "IDS_EXPORT_AI_TAG_LIST";

		public const string IDS_BACK = "IDS_BACK";

		public const string IDS_FILE_TAGS = "IDS_FILE_TAGS";

		public const string IDS_TAGS_INPUT_INDICATOR = "IDS_TAGS_INPUT_INDICATOR";

		public const string IDS_SAVE_FILE_TAGS = "IDS_SAVE_FILE_TAGS";

		public const string IDS_SIMILARITY = "IDS_SIMILARITY";

		public const string IDS_DETECTION_TYPE = "IDS_DETECTION_TYPE";

		/// <summary>
		/// The two detection types, scene and text, each have a key; face detection appears later
		/// under IDS_FACE_DETECTION.
		/// </summary>
		public const string IDS_DETECTION_TYPE_SCENE = "IDS_DETECTION_TYPE_SCENE";

		public const string IDS_DETECTION_TYPE_TEXT = "IDS_DETECTION_TYPE_TEXT";

		public const string IDS_DETECTION_TEXT_INDICATOR = "IDS_DETECTION_TEXT_INDICATOR";

		public const string IDS_OPTION_BETA = "IDS_OPTION_BETA";

		public const string IDS_OPTION_RESTART = "IDS_OPTION_RESTART";

		public const string IDS_BETA_FEEDBACK = "IDS_BETA_FEEDBACK";

		public const string IDS_BETA_TITLE = "IDS_BETA_TITLE";

		public const string IDS_BETA_DESCRIPTION1 = "IDS_BETA_DESCRIPTION1";

		public const string IDS_BETA_DESCRIPTION2 = "IDS_BETA_DESCRIPTION2";

		public const string IDS_BETA_YES = "IDS_BETA_YES";

		public const string IDS_BETA_NO = "IDS_BETA_NO";

		public const string IDS_PLEASE_ADD_TEXT_TAGS = "IDS_PLEASE_ADD_TEXT_TAGS";

		/// <summary>
		/// Keep this spelling exactly as written, because the value is the same string, letter for
		/// letter.
		/// </summary>
		public const string IDS_PLEASE_SELECT_DETECTYION_TYPE = "IDS_PLEASE_SELECT_DETECTYION_TYPE";

		public const string IDS_PANEL_DETECTED_TEXTS = "IDS_PANEL_DETECTED_TEXTS";

		public const string IDS_ADD_FOLDER_DESCRIPTION = "IDS_ADD_FOLDER_DESCRIPTION";

		public const string IDS_ADD_FOLDER_DESCRIPTION1 = "IDS_ADD_FOLDER_DESCRIPTION1";

		public const string IDS_FOLDER_SELECTED_ANALYZE = "IDS_FOLDER_SELECTED_ANALYZE";

		public const string IDS_ANALYSE_SCENE_COUNT = "IDS_ANALYSE_SCENE_COUNT";

		public const string IDS_ANALYSE_SCENE_DETAIL = "IDS_ANALYSE_SCENE_DETAIL";

		public const string IDS_ANALYSE_TEXT_COUNT = "IDS_ANALYSE_TEXT_COUNT";

		public const string IDS_ANALYSE_TEXT_DETAIL = "IDS_ANALYSE_TEXT_DETAIL";

		/// <summary>
		/// The scene and text summaries are separate keys, matching the separate scene and text
		/// count and detail keys just above.
		/// </summary>
		public const string IDS_SCANNING_SCENE_SUMMARY = "IDS_SCANNING_SCENE_SUMMARY";

		public const string IDS_SCANNING_TEXT_SUMMARY = "IDS_SCANNING_TEXT_SUMMARY";

		public const string IDS_COPYFILES_TOOLTIP = "IDS_COPYFILES_TOOLTIP";

		public const string IDS_FAQ_TOOLTIP = "IDS_FAQ_TOOLTIP";

		public const string IDS_ELLEMEX_KNOWHOW = "IDS_ELLEMEX_KNOWHOW";

		public const string IDS_ADD_FOLDER_DESCRIPTION_NEW = "IDS_ADD_FOLDER_DESCRIPTION_NEW";

		/// <summary>
		/// FOLER is written this way in all three of these keys, while FOLDER appears in other
		/// keys, so search for both spellings when looking for folder messages.
		/// </summary>
		public const string IDS_ADD_FOLER_WARNING1 = "IDS_ADD_FOLER_WARNING1";

		public const string IDS_ADD_FOLER_WARNING2 = "IDS_ADD_FOLER_WARNING2";

		public const string IDS_ADD_FOLER_TO_MEDIAHOME_WARNING = "IDS_ADD_FOLER_TO_MEDIAHOME_WARNING";

		public const string IDS_BUTTON_B2B = "IDS_BUTTON_B2B";

		public const string IDS_SCENE_TAGS_FOUND_RESULT = "IDS_SCENE_TAGS_FOUND_RESULT";

		public const string IDS_SCENE_DETECT_TIME = "IDS_SCENE_DETECT_TIME";

		public const string IDS_TEXT_TAGS_FOUND_RESULT = "IDS_TEXT_TAGS_FOUND_RESULT";

		public const string IDS_TEXT_DETECT_TIME = "IDS_TEXT_DETECT_TIME";

		public const string IDS_SAVE_FAILED = "IDS_SAVE_FAILED";

		public const string IDS_BUTTON_REMOVE_TAGS = "IDS_BUTTON_REMOVE_TAGS";

		public const string IDS_REMOVE_TAG_CONFIRM = "IDS_REMOVE_TAG_CONFIRM";

		public const string IDS_BUTTON_FEEDBACK = "IDS_BUTTON_FEEDBACK";

		/// <summary>
		/// The B2B_TEXT suffixes are just labels inside the key text; no code here counts through
		/// them, so the gaps between the numbers have no effect.
		/// </summary>
		public const string IDS_B2B_TEXT1 = "IDS_B2B_TEXT1";

		public const string IDS_B2B_TEXT2 = "IDS_B2B_TEXT2";

		public const string IDS_B2B_TEXT21 = "IDS_B2B_TEXT21";

		public const string IDS_B2B_TEXT31 = "IDS_B2B_TEXT31";

		public const string IDS_B2B_TEXT32 = "IDS_B2B_TEXT32";

		public const string IDS_B2B_TEXT33 = "IDS_B2B_TEXT33";

		public const string IDS_ELLEMEX_EMAIL_MESSAGE2 = "IDS_ELLEMEX_EMAIL_MESSAGE2";

		public const string IDS_CODE_NOT_VALID = "IDS_CODE_NOT_VALID";

		public const string IDS_CONTACT_MESSAGE = "IDS_CONTACT_MESSAGE";

		public const string IDS_FILE_TYPE_NOT_SUPPORT = "IDS_FILE_TYPE_NOT_SUPPORT";

		/// <summary>
		/// The language names have three keys: English, German and French. Adding a language means
		/// adding a key here as well as its text wherever the strings are stored.
		/// </summary>
		public const string IDS_LANGUAGE = "IDS_LANGUAGE";

		public const string IDS_ENGLISH = "IDS_ENGLISH";

		public const string IDS_GERMAN = "IDS_GERMAN";

		public const string IDS_FRENCH = "IDS_FRENCH";

		public const string IDS_DETECTED_SCENE_TAGS = "IDS_DETECTED_SCENE_TAGS";

		public const string IDS_DETECTED_PERSON_TAGS = "IDS_DETECTED_PERSON_TAGS";

		/// <summary>
		/// The IDS_TAGS_ keys split into three kinds, scenes, faces and text, and three person
		/// counts: single, double and group.
		/// </summary>
		public const string IDS_TAGS_SCENES = "IDS_TAGS_SCENES";

		public const string IDS_TAGS_FACES = "IDS_TAGS_FACES";

		public const string IDS_TAGS_TEXT = "IDS_TAGS_TEXT";

		public const string IDS_TAGS_SINGLE_PERSON = "IDS_TAGS_SINGLE_PERSON";

		public const string IDS_TAGS_DOUBLE_PERSONS = "IDS_TAGS_DOUBLE_PERSONS";

		public const string IDS_TAGS_GROUP_PERSONS = "IDS_TAGS_GROUP_PERSONS";

		public const string IDS_FACE_DETECTION = "IDS_FACE_DETECTION";

		/// <summary>
		/// The result keys cover detection in general and then AI tags, faces and text, each one
		/// separate.
		/// </summary>
		public const string IDS_DETECTION_RESULT = "IDS_DETECTION_RESULT";

		public const string IDS_AITAG_RESULT = "IDS_AITAG_RESULT";

		public const string IDS_FACE_RESULT = "IDS_FACE_RESULT";

		public const string IDS_TEXT_RESULT = "IDS_TEXT_RESULT";

		/// <summary>
		/// The FREE_ keys form their own set; IDS_FREE_ELLEMEX_START is distinct from
		/// IDS_BUTTON_ELLEMEX_START above.
		/// </summary>
		public const string IDS_FREE_FULL_FEATURE = "IDS_FREE_FULL_FEATURE";

		public const string IDS_FREE_INFORMATION = "IDS_FREE_INFORMATION";

		public const string IDS_FREE_CONTINUE = "IDS_FREE_CONTINUE";

		public const string IDS_FREE_SIGN_IN_NOW = "IDS_FREE_SIGN_IN_NOW";

		public const string IDS_FREE_ELLEMEX_START = "IDS_FREE_ELLEMEX_START";
	}

}
