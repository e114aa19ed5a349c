/*
 * Exposes a fixed set of text entries as read-only static properties. Each getter sends a key
 * string, identical to the property's own name, to StringLoader.LoadString and returns the result
 * unchanged. The class has no fields, so it keeps no copy of any text: every read does a fresh
 * lookup and gets whatever the loader yields at that moment. The keys cover window and button
 * captions, welcome steps, update, trial and subscription prompts, option labels, result summaries
 * and a long run of scene tag names. Nothing in this class requires its properties to be read in
 * any particular order.
 */
namespace BraveRex.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    static internal class Strings {
        
        /// <summary>
        /// Every property below follows this same shape. The getter checks nothing and has no
        /// fallback, so a missing key or a loader failure reaches the caller exactly as LoadString
        /// reports it, whether as a returned value or as an exception.
        /// </summary>
        public static string IDS_APPLICATION_TITLE {
            get {
                // The literal is the lookup key, and it is typed separately from the property
                // name. Renaming the property alone leaves the key as it is. Editing the literal
                // changes which entry is fetched while every caller keeps using the same property.
                // C# string literals are interned, so repeated reads pass the same key instance.
                return StringLoader.LoadString("IDS_APPLICATION_TITLE");
            }
        }

        /// <summary>
        /// This key is separate from IDS_SELECT further down. Each property reads only its own key,
        /// so changing the text behind one does not change the other.
        /// </summary>
        public static string IDS_BUTTON_SELECT {
            get {
                return StringLoader.LoadString("IDS_BUTTON_SELECT");
            }
        }

        /// <summary>
        /// Like every getter here, this runs a lookup on each access. A caller that reads it
        /// several times in a loop calls LoadString once per read, because this class caches
        /// nothing.
        /// </summary>
        public static string IDS_BUTTON_ANALYZE {
            get {
                return StringLoader.LoadString("IDS_BUTTON_ANALYZE");
            }
        }

        public static string IDS_BUTTON_AI_TAGS {
            get {
                return StringLoader.LoadString("IDS_BUTTON_AI_TAGS");
            }
        }

        public static string IDS_BUTTON_ABOUT {
            get {
                return StringLoader.LoadString("IDS_BUTTON_ABOUT");
            }
        }

        public static string IDS_PANEL_DETECTED_AI_TAGS {
            get {
                return StringLoader.LoadString("IDS_PANEL_DETECTED_AI_TAGS");
            }
        }

        public static string IDS_PANEL_SAVE_TAGS {
            get {
                return StringLoader.LoadString("IDS_PANEL_SAVE_TAGS");
            }
        }

        /// <summary>
        /// The welcome title and its three steps are four independent keys. Showing the whole block
        /// takes four reads and four loader calls. The numbers in the step names are part of the
        /// key text, not an index the class can iterate over.
        /// </summary>
        public static string IDS_WELCOME_TITLE {
            get {
                return StringLoader.LoadString("IDS_WELCOME_TITLE");
            }
        }

        public static string IDS_WELCOME_STEP1 {
            get {
                return StringLoader.LoadString("IDS_WELCOME_STEP1");
            }
        }

        public static string IDS_WELCOME_STEP2 {
            get {
                return StringLoader.LoadString("IDS_WELCOME_STEP2");
            }
        }

        public static string IDS_WELCOME_STEP3 {
            get {
                return StringLoader.LoadString("IDS_WELCOME_STEP3");
            }
        }

        public static string IDS_FOLDER_SELECTED {
            get {
                return StringLoader.LoadString("IDS_FOLDER_SELECTED");
            }
        }

        /// <summary>
        /// This and the following update entries are plain captions. This class attaches no
        /// behaviour to them: choosing between the optional and the forced message is left to the
        /// caller.
        /// </summary>
        public static string IDS_UPDATE {
            get {
                return StringLoader.LoadString("IDS_UPDATE");
            }
        }

        public static string IDS_OPTIONAL_UPDATE_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_OPTIONAL_UPDATE_MESSAGE");
            }
        }

        public static string IDS_NOT_NOW {
            get {
                return StringLoader.LoadString("IDS_NOT_NOW");
            }
        }

        public static string IDS_FORCE_UPDATE_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_FORCE_UPDATE_MESSAGE");
            }
        }

        public static string IDS_UPDATE_NOW {
            get {
                return StringLoader.LoadString("IDS_UPDATE_NOW");
            }
        }

        public static string IDS_EXTRACT_INSTALL_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_EXTRACT_INSTALL_MESSAGE");
            }
        }
        
        /// <summary>
        /// The IDS_STRING_ entries from here on form several runs that are not in one alphabetical
        /// order. A second run starts at IDS_STRING_AIRPLANE and a third at
        /// IDS_STRING_AMERICAN_FOOTBALL, with more scattered after that. Before adding a label,
        /// search the whole class by name, because a second property with the same name will not
        /// compile.
        /// </summary>
        public static string IDS_STRING_BRIDGE {
            get {
                return StringLoader.LoadString("IDS_STRING_BRIDGE");
            }
        }
        
        public static string IDS_STRING_CASTLE {
            get {
                return StringLoader.LoadString("IDS_STRING_CASTLE");
            }
        }
        
        public static string IDS_STRING_CHAIR {
            get {
                return StringLoader.LoadString("IDS_STRING_CHAIR");
            }
        }
        
        public static string IDS_STRING_COFFEE {
            get {
                return StringLoader.LoadString("IDS_STRING_COFFEE");
            }
        }
        
        public static string IDS_STRING_ELEPHANT {
            get {
                return StringLoader.LoadString("IDS_STRING_ELEPHANT");
            }
        }
        
        public static string IDS_STRING_FLOWER {
            get {
                return StringLoader.LoadString("IDS_STRING_FLOWER");
            }
        }
        
        public static string IDS_STRING_FOREST {
            get {
                return StringLoader.LoadString("IDS_STRING_FOREST");
            }
        }
        
        public static string IDS_STRING_HOUSE {
            get {
                return StringLoader.LoadString("IDS_STRING_HOUSE");
            }
        }
        
        public static string IDS_STRING_INVOICE {
            get {
                return StringLoader.LoadString("IDS_STRING_INVOICE");
            }
        }
        
        public static string IDS_STRING_KIDS {
            get {
                return StringLoader.LoadString("IDS_STRING_KIDS");
            }
        }
        
        public static string IDS_STRING_LION {
            get {
                return StringLoader.LoadString("IDS_STRING_LION");
            }
        }
        
        public static string IDS_STRING_MOTORBIKE {
            get {
                return StringLoader.LoadString("IDS_STRING_MOTORBIKE");
            }
        }
        
        public static string IDS_STRING_MOUNTAIN {
            get {
                return StringLoader.LoadString("IDS_STRING_MOUNTAIN");
            }
        }
        
        public static string IDS_STRING_ORANGE {
            get {
                return StringLoader.LoadString("IDS_STRING_ORANGE");
            }
        }
        
        public static string IDS_STRING_PALACE {
            get {
                return StringLoader.LoadString("IDS_STRING_PALACE");
            }
        }
        
        public static string IDS_STRING_RAINY {
            get {
                return StringLoader.LoadString("IDS_STRING_RAINY");
            }
        }
        
        public static string IDS_STRING_SEA {
            get {
                return StringLoader.LoadString("IDS_STRING_SEA");
            }
        }
        
        public static string IDS_STRING_SELFIE {
            get {
                return StringLoader.LoadString("IDS_STRING_SELFIE");
            }
        }
        
        public static string IDS_STRING_SPORTS_CAR {
            get {
                return StringLoader.LoadString("IDS_STRING_SPORTS_CAR");
            }
        }
        
        public static string IDS_STRING_SWIM {
            get {
                return StringLoader.LoadString("IDS_STRING_SWIM");
            }
        }
        
        public static string IDS_STRING_TABLE {
            get {
                return StringLoader.LoadString("IDS_STRING_TABLE");
            }
        }
        
        public static string IDS_STRING_TENNIS {
            get {
                return StringLoader.LoadString("IDS_STRING_TENNIS");
            }
        }
        
        public static string IDS_STRING_TREE {
            get {
                return StringLoader.LoadString("IDS_STRING_TREE");
            }
        }
        
        public static string IDS_STRING_WEDDING {
            get {
                return StringLoader.LoadString("IDS_STRING_WEDDING");
            }
        }
        
        /// <summary>
        /// A second alphabetical run of IDS_STRING_ labels begins here. It is independent of the
        /// run above, so its position says nothing about ordering or grouping at run time.
        /// </summary>
        public static string IDS_STRING_AIRPLANE {
            get {
                return StringLoader.LoadString("IDS_STRING_AIRPLANE");
            }
        }
        
        public static string IDS_STRING_APPLE {
            get {
                return StringLoader.LoadString("IDS_STRING_APPLE");
            }
        }
        
        public static string IDS_STRING_BABY {
            get {
                return StringLoader.LoadString("IDS_STRING_BABY");
            }
        }
        
        public static string IDS_STRING_BANANA {
            get {
                return StringLoader.LoadString("IDS_STRING_BANANA");
            }
        }
        
        public static string IDS_STRING_BARCODE {
            get {
                return StringLoader.LoadString("IDS_STRING_BARCODE");
            }
        }
        
        public static string IDS_STRING_BEACH {
            get {
                return StringLoader.LoadString("IDS_STRING_BEACH");
            }
        }
        
        public static string IDS_STRING_BICYCLE {
            get {
                return StringLoader.LoadString("IDS_STRING_BICYCLE");
            }
        }
        
        public static string IDS_STRING_BIRD {
            get {
                return StringLoader.LoadString("IDS_STRING_BIRD");
            }
        }
        
        public static string IDS_STRING_BUS {
            get {
                return StringLoader.LoadString("IDS_STRING_BUS");
            }
        }
        
        public static string IDS_STRING_BUSINESSCARD {
            get {
                return StringLoader.LoadString("IDS_STRING_BUSINESSCARD");
            }
        }
        
        public static string IDS_STRING_CAKE {
            get {
                return StringLoader.LoadString("IDS_STRING_CAKE");
            }
        }
        
        public static string IDS_STRING_CAR {
            get {
                return StringLoader.LoadString("IDS_STRING_CAR");
            }
        }
        
        public static string IDS_STRING_CAT {
            get {
                return StringLoader.LoadString("IDS_STRING_CAT");
            }
        }
        
        public static string IDS_STRING_CHURCH {
            get {
                return StringLoader.LoadString("IDS_STRING_CHURCH");
            }
        }
        
        public static string IDS_STRING_CLOUDY {
            get {
                return StringLoader.LoadString("IDS_STRING_CLOUDY");
            }
        }
        
        public static string IDS_STRING_DEER {
            get {
                return StringLoader.LoadString("IDS_STRING_DEER");
            }
        }
        
        public static string IDS_STRING_DOG {
            get {
                return StringLoader.LoadString("IDS_STRING_DOG");
            }
        }
        
        public static string IDS_STRING_FISH {
            get {
                return StringLoader.LoadString("IDS_STRING_FISH");
            }
        }
        
        public static string IDS_STRING_GRASSLAND {
            get {
                return StringLoader.LoadString("IDS_STRING_GRASSLAND");
            }
        }
        
        public static string IDS_STRING_NIGHT {
            get {
                return StringLoader.LoadString("IDS_STRING_NIGHT");
            }
        }
        
        public static string IDS_STRING_PIZZA {
            get {
                return StringLoader.LoadString("IDS_STRING_PIZZA");
            }
        }
        
        public static string IDS_STRING_PORTRAIT {
            get {
                return StringLoader.LoadString("IDS_STRING_PORTRAIT");
            }
        }
        
        public static string IDS_STRING_RIVER_LAKE {
            get {
                return StringLoader.LoadString("IDS_STRING_RIVER_LAKE");
            }
        }
        
        public static string IDS_STRING_SKY {
            get {
                return StringLoader.LoadString("IDS_STRING_SKY");
            }
        }
        
        public static string IDS_STRING_SKYSCRAPER {
            get {
                return StringLoader.LoadString("IDS_STRING_SKYSCRAPER");
            }
        }
        
        public static string IDS_STRING_SNOW {
            get {
                return StringLoader.LoadString("IDS_STRING_SNOW");
            }
        }
        
        public static string IDS_STRING_SOCCER {
            get {
                return StringLoader.LoadString("IDS_STRING_SOCCER");
            }
        }
        
        public static string IDS_STRING_STREET {
            get {
                return StringLoader.LoadString("IDS_STRING_STREET");
            }
        }
        
        public static string IDS_STRING_SUNRISE_SUNSET {
            get {
                return StringLoader.LoadString("IDS_STRING_SUNRISE_SUNSET");
            }
        }
        
        public static string IDS_STRING_TEMPLE {
            get {
                return StringLoader.LoadString("IDS_STRING_TEMPLE");
            }
        }
        
        public static string IDS_STRING_TRAIN {
            get {
                return StringLoader.LoadString("IDS_STRING_TRAIN");
            }
        }
        
        public static string IDS_STRING_VALLEY {
            get {
                return StringLoader.LoadString("IDS_STRING_VALLEY");
            }
        }

        /// <summary>
        /// These two labels sit after the sorted run. Their position in the class has no effect,
        /// since every property is reached by name.
        /// </summary>
        public static string IDS_STRING_DISH {
            get {
                return StringLoader.LoadString("IDS_STRING_DISH");
            }
        }

        public static string IDS_STRING_PERSON {
            get {
                return StringLoader.LoadString("IDS_STRING_PERSON");
            }
        }

        public static string IDS_LOOKING_FOR_IMAGES {
            get {
                return StringLoader.LoadString("IDS_LOOKING_FOR_IMAGES");
            }
        }

        /// <summary>
        /// This class returns each piece of text separately and does no formatting or joining. Text
        /// built from this entry and IDS_IMAGES, together with any count, has to be put together
        /// outside this class.
        /// </summary>
        public static string IDS_FOUND {
            get {
                return StringLoader.LoadString("IDS_FOUND");
            }
        }

        public static string IDS_IMAGES {
            get {
                return StringLoader.LoadString("IDS_IMAGES");
            }
        }

        /// <summary>
        /// The generic answer captions (OK, Yes, No, Cancel) each have their own key, so a
        /// dialog-specific wording needs a new property rather than a change to these shared
        /// entries.
        /// </summary>
        public static string IDS_OK {
            get {
                return StringLoader.LoadString("IDS_OK");
            }
        }

        public static string IDS_EXPIRED {
            get {
                return StringLoader.LoadString("IDS_EXPIRED");
            }
        }

        public static string IDS_SELECT_YOUR_IMAGE_FOLDER {
            get {
                return StringLoader.LoadString("IDS_SELECT_YOUR_IMAGE_FOLDER");
            }
        }

        public static string IDS_NO_IMAGES {
            get {
                return StringLoader.LoadString("IDS_NO_IMAGES");
            }
        }

        public static string IDS_CHANGE_FOLDER {
            get {
                return StringLoader.LoadString("IDS_CHANGE_FOLDER");
            }
        }

        public static string IDS_UNSAVE_TAGS {
            get {
                return StringLoader.LoadString("IDS_UNSAVE_TAGS");
            }
        }

        /// <summary>
        /// IDS_SAVE_TAGS_MESSAGE, IDS_SAVE_TAGS_MESSAGE1 and IDS_SAVE_TAGS_MESSAGE2 are three
        /// distinct keys. The unsuffixed one is not an alias for the first numbered one, and each
        /// reads its own entry.
        /// </summary>
        public static string IDS_SAVE_TAGS_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_SAVE_TAGS_MESSAGE");
            }
        }

        public static string IDS_NO {
            get {
                return StringLoader.LoadString("IDS_NO");
            }
        }

        public static string IDS_YES {
            get {
                return StringLoader.LoadString("IDS_YES");
            }
        }

        public static string IDS_CANCEL_JOB_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_CANCEL_JOB_MESSAGE");
            }
        }

        /// <summary>
        /// The key text is passed exactly as written. Changing its letters here changes the lookup
        /// key and not just how it reads in code, so the literal and the loader's entry have to
        /// change together.
        /// </summary>
        public static string IDS_CANCLE_ANALYZE {
            get {
                return StringLoader.LoadString("IDS_CANCLE_ANALYZE");
            }
        }

        public static string IDS_DETECTED_AI_TAGS {
            get {
                return StringLoader.LoadString("IDS_DETECTED_AI_TAGS");
            }
        }

        public static string IDS_SELECT {
            get {
                return StringLoader.LoadString("IDS_SELECT");
            }
        }

        public static string IDS_SELECT_ALL {
            get {
                return StringLoader.LoadString("IDS_SELECT_ALL");
            }
        }

        public static string IDS_CANCEL {
            get {
                return StringLoader.LoadString("IDS_CANCEL");
            }
        }

        public static string IDS_SAVE_TAGS_MESSAGE1 {
            get {
                return StringLoader.LoadString("IDS_SAVE_TAGS_MESSAGE1");
            }
        }

        public static string IDS_VIEW_IN_MEDIAHOME {
            get {
                return StringLoader.LoadString("IDS_VIEW_IN_MEDIAHOME");
            }
        }

        public static string IDS_SAVE_TAGS_MESSAGE2 {
            get {
                return StringLoader.LoadString("IDS_SAVE_TAGS_MESSAGE2");
            }
        }

        public static string IDS_NEVER_SHOW_ME_AGAIN {
            get {
                return StringLoader.LoadString("IDS_NEVER_SHOW_ME_AGAIN");
            }
        }

        public static string IDS_COPY_FILES {
            get {
                return StringLoader.LoadString("IDS_COPY_FILES");
            }
        }

        public static string IDS_UNSELECT_ALL {
            get {
                return StringLoader.LoadString("IDS_UNSELECT_ALL");
            }
        }

        public static string IDS_NO_TAGS_FOUND {
            get {
                return StringLoader.LoadString("IDS_NO_TAGS_FOUND");
            }
        }

        public static string IDS_FOUND_TAGS {
            get {
                return StringLoader.LoadString("IDS_FOUND_TAGS");
            }
        }

        public static string IDS_BUSY_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_BUSY_MESSAGE");
            }
        }

        public static string IDS_MARKET {
            get {
                return StringLoader.LoadString("IDS_MARKET");
            }
        }

        public static string IDS_SIMPLY_WAIT {
            get {
                return StringLoader.LoadString("IDS_SIMPLY_WAIT");
            }
        }

        public static string IDS_BROWSE_DIALOG_TITLE {
            get {
                return StringLoader.LoadString("IDS_BROWSE_DIALOG_TITLE");
            }
        }

        public static string IDS_ALL {
            get {
                return StringLoader.LoadString("IDS_ALL");
            }
        }

        public static string IDS_KNOWHOW {
            get {
                return StringLoader.LoadString("IDS_KNOWHOW");
            }
        }

        public static string IDS_SCANNING_CURRENT {
            get {
                return StringLoader.LoadString("IDS_SCANNING_CURRENT");
            }
        }

        public static string IDS_OPEN_WITH_EXPLORER {
            get {
                return StringLoader.LoadString("IDS_OPEN_WITH_EXPLORER");
            }
        }

        public static string IDS_BUTTON_STEPS {
            get {
                return StringLoader.LoadString("IDS_BUTTON_STEPS");
            }
        }

        public static string IDS_BUTTON_RESOURCES {
            get {
                return StringLoader.LoadString("IDS_BUTTON_RESOURCES");
            }
        }

        public static string IDS_BUTTON_MANAGE {
            get {
                return StringLoader.LoadString("IDS_BUTTON_MANAGE");
            }
        }

        public static string IDS_BUTTON_OPTIONS {
            get {
                return StringLoader.LoadString("IDS_BUTTON_OPTIONS");
            }
        }

        public static string IDS_DOWNLOAD_NOW {
            get {
                return StringLoader.LoadString("IDS_DOWNLOAD_NOW");
            }
        }

        public static string IDS_ELLEMEX {
            get {
                return StringLoader.LoadString("IDS_ELLEMEX");
            }
        }

        public static string IDS_AI_PHOTO_TAGGER {
            get {
                return StringLoader.LoadString("IDS_AI_PHOTO_TAGGER");
            }
        }

        public static string IDS_WELCOME {
            get {
                return StringLoader.LoadString("IDS_WELCOME");
            }
        }

        public static string IDS_ENTER_EMAIL_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_ENTER_EMAIL_MESSAGE");
            }
        }

        public static string IDS_SUBMIT_NOW {
            get {
                return StringLoader.LoadString("IDS_SUBMIT_NOW");
            }
        }

        public static string IDS_DONOT_SUPPORT_MESSAGE1 {
            get {
                return StringLoader.LoadString("IDS_DONOT_SUPPORT_MESSAGE1");
            }
        }

        public static string IDS_DONOT_SUPPORT_MESSAGE2 {
            get {
                return StringLoader.LoadString("IDS_DONOT_SUPPORT_MESSAGE2");
            }
        }

        public static string IDS_MANAGE_TAGS_IN_MEDIAHOME {
            get {
                return StringLoader.LoadString("IDS_MANAGE_TAGS_IN_MEDIAHOME");
            }
        }

        /// <summary>
        /// As with the other literals, this key is looked up exactly as spelled. Altering the
        /// spelling in only one place, the literal or the source the loader reads, breaks the
        /// match.
        /// </summary>
        public static string IDS_CLOSE_MEDAIHOME_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_CLOSE_MEDAIHOME_MESSAGE");
            }
        }

        public static string IDS_DONOT_SUPPORT {
            get {
                return StringLoader.LoadString("IDS_DONOT_SUPPORT");
            }
        }

        public static string IDS_IN_MEDIAHOME {
            get {
                return StringLoader.LoadString("IDS_IN_MEDIAHOME");
            }
        }

        /// <summary>
        /// The second welcome set (IDS_WELCOME2_*) has its own keys, separate from IDS_WELCOME_*.
        /// Editing one set leaves the other unchanged.
        /// </summary>
        public static string IDS_WELCOME2_TITLE {
            get {
                return StringLoader.LoadString("IDS_WELCOME2_TITLE");
            }
        }

        public static string IDS_WELCOME2_STEP1 {
            get {
                return StringLoader.LoadString("IDS_WELCOME2_STEP1");
            }
        }

        public static string IDS_WELCOME2_STEP2 {
            get {
                return StringLoader.LoadString("IDS_WELCOME2_STEP2");
            }
        }

        public static string IDS_WELCOME2_STEP3 {
            get {
                return StringLoader.LoadString("IDS_WELCOME2_STEP3");
            }
        }

        public static string IDS_VIEW {
            get {
                return StringLoader.LoadString("IDS_VIEW");
            }
        }

        public static string IDS_WHATS_NEW {
            get {
                return StringLoader.LoadString("IDS_WHATS_NEW");
            }
        }

        public static string IDS_SUBSCRIBE_TITLE {
            get {
                return StringLoader.LoadString("IDS_SUBSCRIBE_TITLE");
            }
        }

        public static string IDS_SUBSCRIBE_MESSAGE1 {
            get {
                return StringLoader.LoadString("IDS_SUBSCRIBE_MESSAGE1");
            }
        }

        public static string IDS_SUBSCRIBE_MESSAGE2 {
            get {
                return StringLoader.LoadString("IDS_SUBSCRIBE_MESSAGE2");
            }
        }

        public static string IDS_SUBSCRIBE_MESSAGE3 {
            get {
                return StringLoader.LoadString("IDS_SUBSCRIBE_MESSAGE3");
            }
        }

        public static string IDS_SUBSCRIBE_MESSAGE4 {
            get {
                return StringLoader.LoadString("IDS_SUBSCRIBE_MESSAGE4");
            }
        }

        public static string IDS_MESSAGE_SELECTFOLDER {
            get {
                return StringLoader.LoadString("IDS_MESSAGE_SELECTFOLDER");
            }
        }

        /// <summary>
        /// The hours, minutes and seconds captions come back as plain text. This class does no time
        /// arithmetic or number formatting, so turning a duration into something like 1 h 5 min 3 s
        /// is done wherever these captions are combined with numbers.
        /// </summary>
        public static string IDS_HOURS {
            get {
                return StringLoader.LoadString("IDS_HOURS");
            }
        }

        public static string IDS_MINUTES {
            get {
                return StringLoader.LoadString("IDS_MINUTES");
            }
        }

        public static string IDS_SECONDS {
            get {
                return StringLoader.LoadString("IDS_SECONDS");
            }
        }

        public static string IDS_DETECT_TIME {
            get {
                return StringLoader.LoadString("IDS_DETECT_TIME");
            }
        }

        public static string IDS_BUTTON_ADD {
            get {
                return StringLoader.LoadString("IDS_BUTTON_ADD");
            }
        }

        /// <summary>
        /// Option captions return only text. This class links no sensitivity value, threshold or
        /// setting to them.
        /// </summary>
        public static string IDS_ANALYZE_SENSITIVITY {
            get {
                return StringLoader.LoadString("IDS_ANALYZE_SENSITIVITY");
            }
        }

        public static string IDS_AUTO_CATEGORIZATION {
            get {
                return StringLoader.LoadString("IDS_AUTO_CATEGORIZATION");
            }
        }

        public static string IDS_BUTTON_HOME {
            get {
                return StringLoader.LoadString("IDS_BUTTON_HOME");
            }
        }

        public static string IDS_GO_HOME_CONFIRM {
            get {
                return StringLoader.LoadString("IDS_GO_HOME_CONFIRM");
            }
        }

        /// <summary>
        /// A third run of IDS_STRING_ labels begins here, alphabetical on its own, followed by a
        /// short unsorted tail that ends with IDS_STRING_RAINBOW.
        /// </summary>
        public static string IDS_STRING_AMERICAN_FOOTBALL {
            get {
                return StringLoader.LoadString("IDS_STRING_AMERICAN_FOOTBALL");
            }
        }
        
        public static string IDS_STRING_BARBECUE {
            get {
                return StringLoader.LoadString("IDS_STRING_BARBECUE");
            }
        }
        
        public static string IDS_STRING_BED {
            get {
                return StringLoader.LoadString("IDS_STRING_BED");
            }
        }
        
        public static string IDS_STRING_BEER {
            get {
                return StringLoader.LoadString("IDS_STRING_BEER");
            }
        }
        
        public static string IDS_STRING_BENCH {
            get {
                return StringLoader.LoadString("IDS_STRING_BENCH");
            }
        }
        
        public static string IDS_STRING_BIRTHDAY {
            get {
                return StringLoader.LoadString("IDS_STRING_BIRTHDAY");
            }
        }
        
        public static string IDS_STRING_BOOKCASE {
            get {
                return StringLoader.LoadString("IDS_STRING_BOOKCASE");
            }
        }
        
        public static string IDS_STRING_CHRISTMAS {
            get {
                return StringLoader.LoadString("IDS_STRING_CHRISTMAS");
            }
        }
        
        public static string IDS_STRING_COLA {
            get {
                return StringLoader.LoadString("IDS_STRING_COLA");
            }
        }
        
        public static string IDS_STRING_COCKTAIL {
            get {
                return StringLoader.LoadString("IDS_STRING_COCKTAIL");
            }
        }
        
        public static string IDS_STRING_CONCERT {
            get {
                return StringLoader.LoadString("IDS_STRING_CONCERT");
            }
        }
        
        public static string IDS_STRING_COUCH {
            get {
                return StringLoader.LoadString("IDS_STRING_COUCH");
            }
        }
        
        public static string IDS_STRING_DESSERT {
            get {
                return StringLoader.LoadString("IDS_STRING_DESSERT");
            }
        }
        
        public static string IDS_STRING_FASHION_SHOW {
            get {
                return StringLoader.LoadString("IDS_STRING_FASHION_SHOW");
            }
        }
        
        public static string IDS_STRING_FAST_FOOD {
            get {
                return StringLoader.LoadString("IDS_STRING_FAST_FOOD");
            }
        }
        
        public static string IDS_STRING_FIREWORK {
            get {
                return StringLoader.LoadString("IDS_STRING_FIREWORK");
            }
        }
        
        public static string IDS_STRING_GOLF {
            get {
                return StringLoader.LoadString("IDS_STRING_GOLF");
            }
        }
        
        public static string IDS_STRING_GRAPE {
            get {
                return StringLoader.LoadString("IDS_STRING_GRAPE");
            }
        }
        
        public static string IDS_STRING_HARE {
            get {
                return StringLoader.LoadString("IDS_STRING_HARE");
            }
        }
        
        public static string IDS_STRING_JUICE {
            get {
                return StringLoader.LoadString("IDS_STRING_JUICE");
            }
        }
        
        public static string IDS_STRING_LEMON {
            get {
                return StringLoader.LoadString("IDS_STRING_LEMON");
            }
        }
        
        public static string IDS_STRING_MANGO {
            get {
                return StringLoader.LoadString("IDS_STRING_MANGO");
            }
        }
        
        public static string IDS_STRING_PEACH {
            get {
                return StringLoader.LoadString("IDS_STRING_PEACH");
            }
        }
        
        public static string IDS_STRING_PEAR {
            get {
                return StringLoader.LoadString("IDS_STRING_PEAR");
            }
        }
        
        public static string IDS_STRING_PINEAPPLE {
            get {
                return StringLoader.LoadString("IDS_STRING_PINEAPPLE");
            }
        }
        
        public static string IDS_STRING_QR_CODE {
            get {
                return StringLoader.LoadString("IDS_STRING_QR_CODE");
            }
        }
        
        public static string IDS_STRING_RUNNING {
            get {
                return StringLoader.LoadString("IDS_STRING_RUNNING");
            }
        }
        
        public static string IDS_STRING_SALAD {
            get {
                return StringLoader.LoadString("IDS_STRING_SALAD");
            }
        }
        
        public static string IDS_STRING_STRAWBERRY {
            get {
                return StringLoader.LoadString("IDS_STRING_STRAWBERRY");
            }
        }
        
        public static string IDS_STRING_TOMATO {
            get {
                return StringLoader.LoadString("IDS_STRING_TOMATO");
            }
        }
        
        public static string IDS_STRING_TOWER {
            get {
                return StringLoader.LoadString("IDS_STRING_TOWER");
            }
        }
        
        public static string IDS_STRING_WATERCRAFT {
            get {
                return StringLoader.LoadString("IDS_STRING_WATERCRAFT");
            }
        }
        
        public static string IDS_STRING_WINE {
            get {
                return StringLoader.LoadString("IDS_STRING_WINE");
            }
        }
        
        public static string IDS_STRING_BASKETBALL {
            get {
                return StringLoader.LoadString("IDS_STRING_BASKETBALL");
            }
        }
        
        public static string IDS_STRING_CAMPING {
            get {
                return StringLoader.LoadString("IDS_STRING_CAMPING");
            }
        }
        
        public static string IDS_STRING_CATTLE {
            get {
                return StringLoader.LoadString("IDS_STRING_CATTLE");
            }
        }
        
        public static string IDS_STRING_HIKING {
            get {
                return StringLoader.LoadString("IDS_STRING_HIKING");
            }
        }
        
        public static string IDS_STRING_HORSE {
            get {
                return StringLoader.LoadString("IDS_STRING_HORSE");
            }
        }
        
        public static string IDS_STRING_PLAYGROUND {
            get {
                return StringLoader.LoadString("IDS_STRING_PLAYGROUND");
            }
        }
        
        public static string IDS_STRING_RAINBOW {
            get {
                return StringLoader.LoadString("IDS_STRING_RAINBOW");
            }
        }

        /// <summary>
        /// Trial, upgrade and start-screen captions follow. Like the rest, they are read-only, and
        /// there are no setters anywhere in the class to override them at run time.
        /// </summary>
        public static string IDS_THANKS_FOR_USING_ELLEMEX {
            get {
                return StringLoader.LoadString("IDS_THANKS_FOR_USING_ELLEMEX");
            }
        }

        public static string IDS_LAUNCH_START_MESSAGE {
            get {
                return StringLoader.LoadString("IDS_LAUNCH_START_MESSAGE");
            }
        }

        public static string IDS_BUTTON_ELLEMEX_START {
            get {
                return StringLoader.LoadString("IDS_BUTTON_ELLEMEX_START");
            }
        }

        public static string IDS_TRIAL_MESSAGE1 {
            get {
                return StringLoader.LoadString("IDS_TRIAL_MESSAGE1");
            }
        }

        public static string IDS_TRIAL_MESSAGE2 {
            get {
                return StringLoader.LoadString("IDS_TRIAL_MESSAGE2");
            }
        }

        public static string IDS_UPGRADE {
            get {
                return StringLoader.LoadString("IDS_UPGRADE");
            }
        }
        
        /// <summary>
        /// These two tag labels are separate from the earlier IDS_STRING_ runs, and
        /// IDS_STRING_SOFT_DRINK appears later still. All of them share one namespace of property
        /// names.
        /// </summary>
        public static string IDS_STRING_VOLLEYBALL {
            get {
                return StringLoader.LoadString("IDS_STRING_VOLLEYBALL");
            }
        }
        
        public static string IDS_STRING_DRINK {
            get {
                return StringLoader.LoadString("IDS_STRING_DRINK");
            }
        }

        public static string IDS_UPDATE_NEW_VERSION_IS_AVAILABLE {
            get {
                return StringLoader.LoadString("IDS_UPDATE_NEW_VERSION_IS_AVAILABLE");
            }
        }

        public static string IDS_UPDATE_NEW_VERSION_TITLE {
            get {
                return StringLoader.LoadString("IDS_UPDATE_NEW_VERSION_TITLE");
            }
        }

        public static string IDS_UPDATE_SKIP {
            get {
                return StringLoader.LoadString("IDS_UPDATE_SKIP");
            }
        }

        public static string IDS_BUTTON_STATUS {
            get {
                return StringLoader.LoadString("IDS_BUTTON_STATUS");
            }
        }

        public static string IDS_OPTIONS_IGNORE {
            get {
                return StringLoader.LoadString("IDS_OPTIONS_IGNORE");
            }
        }

        public static string IDS_OPTIONS_SENSITIVITY {
            get {
                return StringLoader.LoadString("IDS_OPTIONS_SENSITIVITY");
            }
        }

        public static string IDS_OPTIONS_THEME {
            get {
                return StringLoader.LoadString("IDS_OPTIONS_THEME");
            }
        }

        /// <summary>
        /// This is caption text only. No kilobyte value is stored or converted here.
        /// </summary>
        public static string IDS_OPTIONS_SIZE_KB {
            get {
                return StringLoader.LoadString("IDS_OPTIONS_SIZE_KB");
            }
        }

        /// <summary>
        /// The high, medium and low captions are three independent properties. The class has no
        /// list or enumeration tying them together, so adding a level means adding a property and
        /// updating whatever code builds the option list.
        /// </summary>
        public static string IDS_OPTIONS_SENSITIVITY_HIGH {
            get {
                return StringLoader.LoadString("IDS_OPTIONS_SENSITIVITY_HIGH");
            }
        }

        public static string IDS_OPTIONS_SENSITIVITY_MEDIUM {
            get {
                return StringLoader.LoadString("IDS_OPTIONS_SENSITIVITY_MEDIUM");
            }
        }

        public static string IDS_OPTIONS_SENSITIVITY_LOW {
            get {
                return StringLoader.LoadString("IDS_OPTIONS_SENSITIVITY_LOW");
            }
        }

        public static string IDS_OPTIONS_THEME_LIGHT {
            get {
                return StringLoader.LoadString("IDS_OPTIONS_THEME_LIGHT");
            }
        }

        public static string IDS_OPTIONS_THEME_DARK {
            get {
                return StringLoader.LoadString("IDS_OPTIONS_THEME_DARK");
            }
        }

        /// <summary>
        /// The B2B title and its on/off captions are plain text lookups. Any on/off state they
        /// describe is held outside this class.
        /// </summary>
        public static string IDS_B2B_TITLE {
            get {
                return StringLoader.LoadString("IDS_B2B_TITLE");
            }
        }

        public static string IDS_B2B_ON {
            get {
                return StringLoader.LoadString("IDS_B2B_ON");
            }
        }

        public static string IDS_B2B_OFF {
            get {
                return StringLoader.LoadString("IDS_B2B_OFF");
            }
        }

        public static string IDS_ENTER {
            get {
                return StringLoader.LoadString("IDS_ENTER");
            }
        }
        
        public static string IDS_STRING_SOFT_DRINK {
            get {
                return StringLoader.LoadString("IDS_STRING_SOFT_DRINK");
            }
        }

        public static string IDS_EXPORT_AI_TAG_LIST {
            get {
                return StringLoader.LoadString("IDS_EXPORT_AI_TAG_LIST");
            }
        }

        public static string IDS_BACK {
            get {
                return StringLoader.LoadString("IDS_BACK");
            }
        }

        public static string IDS_FILE_TAGS {
            get {
                return StringLoader.LoadString("IDS_FILE_TAGS");
            }
        }

        public static string IDS_TAGS_INPUT_INDICATOR {
            get {
                return StringLoader.LoadString("IDS_TAGS_INPUT_INDICATOR");
            }
        }

        public static string IDS_SAVE_FILE_TAGS {
            get {
                return StringLoader.LoadString("IDS_SAVE_FILE_TAGS");
            }
        }

        public static string IDS_SIMILARITY {
            get {
                return StringLoader.LoadString("IDS_SIMILARITY");
            }
        }

        public static string IDS_DETECTION_TYPE {
            get {
                return StringLoader.LoadString("IDS_DETECTION_TYPE");
            }
        }

        public static string IDS_DETECTION_TYPE_SCENE {
            get {
                return StringLoader.LoadString("IDS_DETECTION_TYPE_SCENE");
            }
        }

        public static string IDS_DETECTION_TYPE_TEXT {
            get {
                return StringLoader.LoadString("IDS_DETECTION_TYPE_TEXT");
            }
        }

        public static string IDS_DETECTION_TEXT_INDICATOR {
            get {
                return StringLoader.LoadString("IDS_DETECTION_TEXT_INDICATOR");
            }
        }

        public static string IDS_OPTION_BETA {
            get {
                return StringLoader.LoadString("IDS_OPTION_BETA");
            }
        }

        public static string IDS_OPTION_RESTART {
            get {
                return StringLoader.LoadString("IDS_OPTION_RESTART");
            }
        }

        public static string IDS_BETA_FEEDBACK {
            get {
                return StringLoader.LoadString("IDS_BETA_FEEDBACK");
            }
        }

        public static string IDS_BETA_TITLE {
            get {
                return StringLoader.LoadString("IDS_BETA_TITLE");
            }
        }

        public static string IDS_BETA_DESCRIPTION1 {
            get {
                return StringLoader.LoadString("IDS_BETA_DESCRIPTION1");
            }
        }

        public static string IDS_BETA_DESCRIPTION2 {
            get {
                return StringLoader.LoadString("IDS_BETA_DESCRIPTION2");
            }
        }

        public static string IDS_BETA_YES {
            get {
                return StringLoader.LoadString("IDS_BETA_YES");
            }
        }

        public static string IDS_BETA_NO {
            get {
                return StringLoader.LoadString("IDS_BETA_NO");
            }
        }

    /// <summary>
    /// From here the members use narrower indentation but still belong to Strings. The class body
    /// closes only at the brace next to last in the file, so these properties have the same static
    /// internal access as those above.
    /// </summary>
    public static string IDS_PLEASE_ADD_TEXT_TAGS {
      get {
        return StringLoader.LoadString("IDS_PLEASE_ADD_TEXT_TAGS");
      }
    }

    /// <summary>
    /// This key is passed to the loader exactly as spelled. A correction to the literal has to be
    /// matched by the same change to the entry the loader reads.
    /// </summary>
    public static string IDS_PLEASE_SELECT_DETECTYION_TYPE {
      get {
        return StringLoader.LoadString("IDS_PLEASE_SELECT_DETECTYION_TYPE");
      }
    }

    public static string IDS_PANEL_DETECTED_TEXTS {
      get {
        return StringLoader.LoadString("IDS_PANEL_DETECTED_TEXTS");
      }
    }

    public static string IDS_ADD_FOLDER_DESCRIPTION {
      get {
        return StringLoader.LoadString("IDS_ADD_FOLDER_DESCRIPTION");
      }
    }

    public static string IDS_ADD_FOLDER_DESCRIPTION1 {
      get {
        return StringLoader.LoadString("IDS_ADD_FOLDER_DESCRIPTION1");
      }
    }

    public static string IDS_FOLDER_SELECTED_ANALYZE {
      get {
        return StringLoader.LoadString("IDS_FOLDER_SELECTED_ANALYZE");
      }
    }

    /// <summary>
    /// The count and detail captions for scene and text analysis are four separate keys. No numbers
    /// are inserted here, so any counts shown next to this text are added outside this class.
    /// </summary>
    public static string IDS_ANALYSE_SCENE_COUNT {
      get {
        return StringLoader.LoadString("IDS_ANALYSE_SCENE_COUNT");
      }
    }

    public static string IDS_ANALYSE_SCENE_DETAIL {
      get {
        return StringLoader.LoadString("IDS_ANALYSE_SCENE_DETAIL");
      }
    }

    public static string IDS_ANALYSE_TEXT_COUNT {
      get {
        return StringLoader.LoadString("IDS_ANALYSE_TEXT_COUNT");
      }
    }

    public static string IDS_ANALYSE_TEXT_DETAIL {
      get {
        return StringLoader.LoadString("IDS_ANALYSE_TEXT_DETAIL");
      }
    }

    public static string IDS_SCANNING_SCENE_SUMMARY {
      get {
        return StringLoader.LoadString("IDS_SCANNING_SCENE_SUMMARY");
      }
    }

    public static string IDS_SCANNING_TEXT_SUMMARY {
      get {
        return StringLoader.LoadString("IDS_SCANNING_TEXT_SUMMARY");
      }
    }

    public static string IDS_COPYFILES_TOOLTIP {
      get {
        return StringLoader.LoadString("IDS_COPYFILES_TOOLTIP");
      }
    }

    public static string IDS_FAQ_TOOLTIP {
      get {
        return StringLoader.LoadString("IDS_FAQ_TOOLTIP");
      }
    }

    public static string IDS_ELLEMEX_KNOWHOW {
      get {
        return StringLoader.LoadString("IDS_ELLEMEX_KNOWHOW");
      }
    }

    public static string IDS_ADD_FOLDER_DESCRIPTION_NEW {
      get {
        return StringLoader.LoadString("IDS_ADD_FOLDER_DESCRIPTION_NEW");
      }
    }

    /// <summary>
    /// These warning keys and IDS_ADD_FOLER_TO_MEDIAHOME_WARNING are looked up with the spelling
    /// shown. Any rename has to keep the literal and the loader's entry identical.
    /// </summary>
    public static string IDS_ADD_FOLER_WARNING1 {
      get {
        return StringLoader.LoadString("IDS_ADD_FOLER_WARNING1");
      }
    }

    public static string IDS_ADD_FOLER_WARNING2 {
      get {
        return StringLoader.LoadString("IDS_ADD_FOLER_WARNING2");
      }
    }

    public static string IDS_ADD_FOLER_TO_MEDIAHOME_WARNING {
      get {
        return StringLoader.LoadString("IDS_ADD_FOLER_TO_MEDIAHOME_WARNING");
      }
    }

    public static string IDS_BUTTON_B2B {
      get {
        return StringLoader.LoadString("IDS_BUTTON_B2B");
      }
    }

    public static string IDS_SCENE_TAGS_FOUND_RESULT {
      get {
        return StringLoader.LoadString("IDS_SCENE_TAGS_FOUND_RESULT");
      }
    }

    public static string IDS_SCENE_DETECT_TIME {
      get {
        return StringLoader.LoadString("IDS_SCENE_DETECT_TIME");
      }
    }

    public static string IDS_TEXT_TAGS_FOUND_RESULT {
      get {
        return StringLoader.LoadString("IDS_TEXT_TAGS_FOUND_RESULT");
      }
    }

    public static string IDS_TEXT_DETECT_TIME {
      get {
        return StringLoader.LoadString("IDS_TEXT_DETECT_TIME");
      }
    }

    public static string IDS_SAVE_FAILED {
      get {
        return StringLoader.LoadString("IDS_SAVE_FAILED");
      }
    }

    public static string IDS_BUTTON_REMOVE_TAGS {
      get {
        return StringLoader.LoadString("IDS_BUTTON_REMOVE_TAGS");
      }
    }

    public static string IDS_REMOVE_TAG_CONFIRM {
      get {
        return StringLoader.LoadString("IDS_REMOVE_TAG_CONFIRM");
      }
    }

    public static string IDS_BUTTON_FEEDBACK {
      get {
        return StringLoader.LoadString("IDS_BUTTON_FEEDBACK");
      }
    }

    /// <summary>
    /// The numeric suffixes (TEXT1, TEXT2, TEXT21, TEXT31 to TEXT33) are part of each key name. The
    /// class has no indexer or array, so a caller selects each paragraph by its property and cannot
    /// loop over the numbers.
    /// </summary>
    public static string IDS_B2B_TEXT1 {
      get {
        return StringLoader.LoadString("IDS_B2B_TEXT1");
      }
    }

    public static string IDS_B2B_TEXT2 {
      get {
        return StringLoader.LoadString("IDS_B2B_TEXT2");
      }
    }

    public static string IDS_B2B_TEXT21 {
      get {
        return StringLoader.LoadString("IDS_B2B_TEXT21");
      }
    }

    public static string IDS_B2B_TEXT31 {
      get {
        return StringLoader.LoadString("IDS_B2B_TEXT31");
      }
    }

    public static string IDS_B2B_TEXT32 {
      get {
        return StringLoader.LoadString("IDS_B2B_TEXT32");
      }
    }

    public static string IDS_B2B_TEXT33 {
      get {
        return StringLoader.LoadString("IDS_B2B_TEXT33");
      }
    }

    public static string IDS_ELLEMEX_EMAIL_MESSAGE2 {
      get {
        return StringLoader.LoadString("IDS_ELLEMEX_EMAIL_MESSAGE2");
      }
    }

    public static string IDS_CODE_NOT_VALID {
      get {
        return StringLoader.LoadString("IDS_CODE_NOT_VALID");
      }
    }

    public static string IDS_CONTACT_MESSAGE {
      get {
        return StringLoader.LoadString("IDS_CONTACT_MESSAGE");
      }
    }

    public static string IDS_FILE_TYPE_NOT_SUPPORT {
      get {
        return StringLoader.LoadString("IDS_FILE_TYPE_NOT_SUPPORT");
      }
    }

    public static string IDS_LANGUAGE {
      get {
        return StringLoader.LoadString("IDS_LANGUAGE");
      }
    }

    /// <summary>
    /// Language names are fetched through the same loader as all other text, so the returned
    /// caption for each language is whatever the entry holds and is not a fixed literal in this
    /// class.
    /// </summary>
    public static string IDS_ENGLISH {
      get {
        return StringLoader.LoadString("IDS_ENGLISH");
      }
    }

    public static string IDS_GERMAN {
      get {
        return StringLoader.LoadString("IDS_GERMAN");
      }
    }

    public static string IDS_FRENCH {
      get {
        return StringLoader.LoadString("IDS_FRENCH");
      }
    }

    public static string IDS_DETECTED_SCENE_TAGS {
      get {
        return StringLoader.LoadString("IDS_DETECTED_SCENE_TAGS");
      }
    }

    public static string IDS_DETECTED_PERSON_TAGS {
      get {
        return StringLoader.LoadString("IDS_DETECTED_PERSON_TAGS");
      }
    }

    public static string IDS_TAGS_SCENES {
      get {
        return StringLoader.LoadString("IDS_TAGS_SCENES");
      }
    }

    public static string IDS_TAGS_FACES {
      get {
        return StringLoader.LoadString("IDS_TAGS_FACES");
      }
    }

    public static string IDS_TAGS_TEXT {
      get {
        return StringLoader.LoadString("IDS_TAGS_TEXT");
      }
    }

    /// <summary>
    /// The single, double and group person labels are three distinct keys. This class does not map
    /// any number of detected faces to one of them.
    /// </summary>
    public static string IDS_TAGS_SINGLE_PERSON {
      get {
        return StringLoader.LoadString("IDS_TAGS_SINGLE_PERSON");
      }
    }

    public static string IDS_TAGS_DOUBLE_PERSONS {
      get {
        return StringLoader.LoadString("IDS_TAGS_DOUBLE_PERSONS");
      }
    }

    public static string IDS_TAGS_GROUP_PERSONS {
      get {
        return StringLoader.LoadString("IDS_TAGS_GROUP_PERSONS");
      }
    }

    public static string IDS_FACE_DETECTION {
      get {
        return StringLoader.LoadString("IDS_FACE_DETECTION");
      }
    }

    public static string IDS_DETECTION_RESULT {
      get {
        return StringLoader.LoadString("IDS_DETECTION_RESULT");
      }
    }

    public static string IDS_AITAG_RESULT {
      get {
        return StringLoader.LoadString("IDS_AITAG_RESULT");
      }
    }

    public static string IDS_FACE_RESULT {
      get {
        return StringLoader.LoadString("IDS_FACE_RESULT");
      }
    }

    public static string IDS_TEXT_RESULT {
      get {
        return StringLoader.LoadString("IDS_TEXT_RESULT");
      }
    }

    /// <summary>
    /// The IDS_FREE_ entries finish the class. A new property goes anywhere inside the class
    /// braces, and by this file's convention its key literal matches its name.
    /// </summary>
    public static string IDS_FREE_FULL_FEATURE {
      get {
        return StringLoader.LoadString("IDS_FREE_FULL_FEATURE");
      }
    }

    public static string IDS_FREE_INFORMATION {
      get {
        return StringLoader.LoadString("IDS_FREE_INFORMATION");
      }
    }

    public static string IDS_FREE_CONTINUE {
      get {
        return StringLoader.LoadString("IDS_FREE_CONTINUE");
      }
    }

    public static string IDS_FREE_SIGN_IN_NOW {
      get {
        return StringLoader.LoadString("IDS_FREE_SIGN_IN_NOW");
      }
    }

    public static string IDS_FREE_ELLEMEX_START {
      get {
        return StringLoader.LoadString("IDS_FREE_ELLEMEX_START");
      }
    }
  }
}
