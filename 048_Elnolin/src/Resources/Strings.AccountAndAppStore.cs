/*
 * Exposes UI text as static properties, each of which passes one fixed resource key to
 * Elnolin.Sdk.Resources.StringLoader.LoadString and returns what comes back. Every getter in this
 * file follows the same pattern: the key literal is spelled exactly like the property name, so
 * reading Strings.IDS_ACCOUNT_REGISTRATION_OK sends "IDS_ACCOUNT_REGISTRATION_OK" to the loader.
 * The class has no fields, so nothing is cached or shared between reads, and each access makes a
 * new loader call. The loader alone decides which text is returned and what happens for a key it
 * has no entry for.
 */
namespace Elnolin.Resources
{
    internal static partial class Strings
    {
        /// <summary>
        /// The property name doubles as the lookup key. To add a string, copy one of these blocks
        /// and set both the name and the literal to the resource key. The compiler checks the name
        /// but never the literal, so a mismatch still compiles. It only shows up when the loader is
        /// asked for a key it does not know.
        /// </summary>
        public static string IDS_ACCOUNT_HANDLING_SIGN_IN_BUTTON
        {
            // There is only a getter, so callers cannot assign new text to the property. To change
            // what it shows, change the resource entry the key points to.
            get
            {
                // The global:: prefix makes the lookup start from the root namespace. Without it,
                // a type or namespace named Elnolin nested inside Elnolin.Resources would take
                // precedence and break the call.
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_HANDLING_SIGN_IN_BUTTON");
            }
        }

        /// <summary>
        /// This property and IDS_ACCOUNT_REGISTRATION_CREATE_ACCOUNT further down use two different
        /// keys. Editing the text for one leaves the other unchanged, even where both label similar
        /// actions.
        /// </summary>
        public static string IDS_ACCOUNT_HANDLING_SIGN_IN_CREATE_ACCOUNT
        {
            get
            {
                // The result is not stored, so reading this property twice calls LoadString twice.
                // Code that reads it inside a loop or a frequently redrawn view can keep the
                // returned string in a local variable instead.
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_HANDLING_SIGN_IN_CREATE_ACCOUNT");
            }
        }

        /// <summary>
        /// The key is passed verbatim, with no prefix, suffix or culture argument added here. Any
        /// choice of language has to happen inside the loader.
        /// </summary>
        public static string IDS_ACCOUNT_HANDLING_SIGN_IN_CREATE_FORGET_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_HANDLING_SIGN_IN_CREATE_FORGET_PASSWORD");
            }
        }

        /// <summary>
        /// Where a property sits in this file has no effect on its lookup. This IDS_HELP key
        /// resolves the same way as the IDS_ACCOUNT keys around it, because only the literal
        /// reaches the loader.
        /// </summary>
        public static string IDS_HELP_DOWNLOAD_PRODUCT_MANUAL
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_HELP_DOWNLOAD_PRODUCT_MANUAL");
            }
        }

        public static string IDS_ACCOUNT_ELLEMEX_CLOUD_ACCOUNT
        {
            get
            {
                // The getter returns whatever LoadString returns, without trimming, formatting or
                // checking it for null or emptiness.
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ELLEMEX_CLOUD_ACCOUNT");
            }
        }

        /// <summary>
        /// TITLE_CREATION and TITLE_SETTINGS in the next property are separate keys. A view that
        /// switches between the two titles has to read the property that matches its current mode
        /// each time it switches.
        /// </summary>
        public static string IDS_ACCOUNT_REGISTRATION_TITLE_CREATION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_TITLE_CREATION");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_TITLE_SETTINGS
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_TITLE_SETTINGS");
            }
        }

        /// <summary>
        /// The seven properties from BACK through NEXT each map to their own key, and nothing here
        /// ties them together. A dialog showing, for example, BACK, CANCEL and NEXT makes three
        /// loader calls, one per caption.
        /// </summary>
        public static string IDS_ACCOUNT_REGISTRATION_BACK
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_BACK");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_CREATE_ACCOUNT
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_CREATE_ACCOUNT");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_OK
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_OK");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_CONTINUE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_CONTINUE");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_CLOSE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_CLOSE");
            }
        }

        /// <summary>
        /// CANCEL and CLOSE above are distinct keys, so two buttons that close a view can carry
        /// different wording without affecting each other.
        /// </summary>
        public static string IDS_ACCOUNT_REGISTRATION_CANCEL
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_CANCEL");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_NEXT
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_NEXT");
            }
        }

        /// <summary>
        /// The SUBTITLE keys from PROFILE through CHANGE_DATA are independent of the TITLE keys
        /// above. A header built from a title and a subtitle needs two reads, one per key.
        /// </summary>
        public static string IDS_ACCOUNT_REGISTRATION_SUBTITLE_PROFILE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_SUBTITLE_PROFILE");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_SUBTITLE_DETAIL
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_SUBTITLE_DETAIL");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_SUBTITLE_EMAIL_ALREADY_EXIST
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_SUBTITLE_EMAIL_ALREADY_EXIST");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_SUBTITLE_RESET_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_SUBTITLE_RESET_PASSWORD");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_SUBTITLE_NEW_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_SUBTITLE_NEW_PASSWORD");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_SUBTITLE_CHANGE_DATA
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_SUBTITLE_CHANGE_DATA");
            }
        }

        /// <summary>
        /// The PROFILE field labels start here. Each read returns a single label as loaded, and the
        /// getter adds no colon, marker or other decoration of its own.
        /// </summary>
        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_FIRST_NAME
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_FIRST_NAME");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_LAST_NAME
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_LAST_NAME");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_EMAIL
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_EMAIL");
            }
        }

        /// <summary>
        /// This key, IDS_ACCOUNT_REGISTRATION_NEW_CREATE_PASSWORD and
        /// IDS_ACCOUNT_SETTINGS_DATA_NEW_PASSWORD are three separate entries. Changing one resource
        /// affects only the property that names it.
        /// </summary>
        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_CREATE_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_CREATE_PASSWORD");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_CONFIRM_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_CONFIRM_PASSWORD");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_PASSWORD_HINT
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_PASSWORD_HINT");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_PICTURE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_PICTURE");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_PICTURE_RENEW
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_PICTURE_RENEW");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_LOCATION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_LOCATION");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_LANGUAGE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_LANGUAGE");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_SELECT_ONE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_SELECT_ONE");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_NEWS_LETTER
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_NEWS_LETTER");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_PROFILE_SEND_NEWS
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_PROFILE_SEND_NEWS");
            }
        }

        /// <summary>
        /// The UPDATE keys are loaded one at a time, like the rest. A message that combines HELLO
        /// with NOTIFICATION has to be assembled by the caller from two separate reads.
        /// </summary>
        public static string IDS_ACCOUNT_REGISTRATION_UPDATE_HELLO
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_UPDATE_HELLO");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_UPDATE_NOTIFICATION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_UPDATE_NOTIFICATION");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_UPDATE_EMAIL
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_UPDATE_EMAIL");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_UPDATE_CHANGE_NAME
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_UPDATE_CHANGE_NAME");
            }
        }

        /// <summary>
        /// This key uses the IDS_PC_INFORMATION prefix rather than IDS_ACCOUNT. The getter still
        /// forwards it unchanged, because the prefix is only part of the literal and carries no
        /// meaning in this class.
        /// </summary>
        public static string IDS_PC_INFORMATION_SELECT_DATA_TYPE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PC_INFORMATION_SELECT_DATA_TYPE");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_EXIST_DESCRIPTION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_EXIST_DESCRIPTION");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_EXIST_LOGON
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_EXIST_LOGON");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_EXIST_NEW
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_EXIST_NEW");
            }
        }

        /// <summary>
        /// As far as this code goes, DESCRIPTION1 through DESCRIPTION4 are four unrelated lookups.
        /// The digit is part of the key text, so a caller cannot index them by number and must name
        /// each property. Reading all four costs four LoadString calls.
        /// </summary>
        public static string IDS_ACCOUNT_REGISTRATION_RESET_DESCRIPTION1
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_RESET_DESCRIPTION1");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_RESET_DESCRIPTION2
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_RESET_DESCRIPTION2");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_RESET_DESCRIPTION3
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_RESET_DESCRIPTION3");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_RESET_DESCRIPTION4
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_RESET_DESCRIPTION4");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_RESET_SEND
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_RESET_SEND");
            }
        }

        /// <summary>
        /// NEW_DESCRIPTION1 and RESET_DESCRIPTION1 differ in their prefix, so they are different
        /// keys. They share text only if the resources give them the same value.
        /// </summary>
        public static string IDS_ACCOUNT_REGISTRATION_NEW_DESCRIPTION1
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_NEW_DESCRIPTION1");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_NEW_DESCRIPTION2
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_NEW_DESCRIPTION2");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_NEW_ACTIVATION_CODE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_NEW_ACTIVATION_CODE");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_NEW_CREATE_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_NEW_CREATE_PASSWORD");
            }
        }

        public static string IDS_ACCOUNT_REGISTRATION_NEW_CONFIRM_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_REGISTRATION_NEW_CONFIRM_PASSWORD");
            }
        }

        /// <summary>
        /// These NEW_PASSWORD_CREATION keys do not begin with IDS_ACCOUNT, yet the getter treats
        /// them exactly like the others. The loader receives the full literal, with no grouping
        /// applied here.
        /// </summary>
        public static string IDS_NEW_PASSWORD_CREATION_MAIN_INSTRUCTION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NEW_PASSWORD_CREATION_MAIN_INSTRUCTION");
            }
        }

        public static string IDS_NEW_PASSWORD_CREATION_INFORMATION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NEW_PASSWORD_CREATION_INFORMATION");
            }
        }

        public static string IDS_NEW_PASSWORD_CREATION_ABORT
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NEW_PASSWORD_CREATION_ABORT");
            }
        }

        public static string IDS_NEW_PASSWORD_CREATION_CONTINUE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_NEW_PASSWORD_CREATION_CONTINUE");
            }
        }

        /// <summary>
        /// The SETTINGS_OVERVIEW keys and the SETTINGS_DATA keys that follow are separate from the
        /// REGISTRATION keys of similar meaning. Text on the settings screens can therefore be
        /// changed independently of the registration screens.
        /// </summary>
        public static string IDS_ACCOUNT_SETTINGS_OVERVIEW_CHANGE_DATA
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_SETTINGS_OVERVIEW_CHANGE_DATA");
            }
        }

        public static string IDS_ACCOUNT_SETTINGS_OVERVIEW_DATA
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_SETTINGS_OVERVIEW_DATA");
            }
        }

        public static string IDS_ACCOUNT_SETTINGS_OVERVIEW_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_SETTINGS_OVERVIEW_PASSWORD");
            }
        }

        public static string IDS_ACCOUNT_SETTINGS_DATA_NEW_EMAIL
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_SETTINGS_DATA_NEW_EMAIL");
            }
        }

        public static string IDS_ACCOUNT_SETTINGS_DATA_NEW_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_SETTINGS_DATA_NEW_PASSWORD");
            }
        }

        public static string IDS_ACCOUNT_SETTINGS_DATA_CONFIRM_NEW_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_SETTINGS_DATA_CONFIRM_NEW_PASSWORD");
            }
        }

        public static string IDS_ACCOUNT_SETTINGS_DATA_CURRENT_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_SETTINGS_DATA_CURRENT_PASSWORD");
            }
        }

        public static string IDS_ACCOUNT_SETTINGS_DATA_CONFIRM_IDENTITY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_SETTINGS_DATA_CONFIRM_IDENTITY");
            }
        }

        /// <summary>
        /// The error keys start here. Each getter returns only message text; deciding which message
        /// fits a given input is left to the calling code.
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_SIGN_IN_EMAIL_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_SIGN_IN_EMAIL_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_SIGN_IN_PASSWORD_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_SIGN_IN_PASSWORD_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_EMAIL_NOT_MATCH_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_EMAIL_NOT_MATCH_PASSWORD");
            }
        }

        /// <summary>
        /// The key is spelled WORNG in both the property name and the literal. The lookup goes by
        /// the literal, so the literal must match the resource entry letter for letter. Renaming
        /// only the property keeps the lookup working, while editing only the literal changes which
        /// entry is requested.
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_NAME_WORNG_FORMAT
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_NAME_WORNG_FORMAT");
            }
        }

        public static string IDS_ACCOUNT_ERROR_FIRST_NAME_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_FIRST_NAME_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_LAST_NAME_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_LAST_NAME_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_PASSWORD_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_PASSWORD_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_CONFIRM_PASSWORD_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_CONFIRM_PASSWORD_EMPTY");
            }
        }

        /// <summary>
        /// PASSWORD_EMPTY and this PASSWORD_EMPTY_REGISTRATION are separate keys, and so are the
        /// two CONFIRM_PASSWORD variants. The registration flow can therefore show different
        /// wording for the same empty field.
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_PASSWORD_EMPTY_REGISTRATION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_PASSWORD_EMPTY_REGISTRATION");
            }
        }

        /// <summary>
        /// REGISTRATRION is spelled this way in both the name and the literal, and the same rule
        /// holds as for WORNG: the literal alone must match the resource entry.
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_CONFIRM_PASSWORD_EMPTY_REGISTRATRION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_CONFIRM_PASSWORD_EMPTY_REGISTRATRION");
            }
        }

        /// <summary>
        /// ACTIVATION_CODE_EMPTY and ACTIVATION_CODE_WRONG below are two keys. A caller that
        /// reports both an empty code and a rejected code reads two different properties.
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_ACTIVATION_CODE_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_ACTIVATION_CODE_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_ACTIVATION_CODE_WRONG
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_ACTIVATION_CODE_WRONG");
            }
        }

        public static string IDS_ACCOUNT_ERROR_PASSWORD_NOT_MATCH
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_PASSWORD_NOT_MATCH");
            }
        }

        public static string IDS_ACCOUNT_ERROR_CAPTCHA_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_CAPTCHA_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_CAPTCHA_NOT_MATCH
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_CAPTCHA_NOT_MATCH");
            }
        }

        public static string IDS_ACCOUNT_ERROR_ADDRESS_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_ADDRESS_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_CITY_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_CITY_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_REGION_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_REGION_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_POSTAL_CODE_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_POSTAL_CODE_EMPTY");
            }
        }

        public static string IDS_ACCOUNT_ERROR_POSTAL_CODE_WRONG
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_POSTAL_CODE_WRONG");
            }
        }

        public static string IDS_ACCOUNT_ERROR_COUNTRY_EMPTY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_COUNTRY_EMPTY");
            }
        }

        /// <summary>
        /// EMAIL_DUPLICATED here and IDS_ACCOUNT_REGISTRATION_SUBTITLE_EMAIL_ALREADY_EXIST above
        /// are distinct keys. Editing the error text does not change the subtitle text.
        /// </summary>
        public static string IDS_ACCOUNT_ERROR_EMAIL_DUPLICATED
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_EMAIL_DUPLICATED");
            }
        }

        public static string IDS_ACCOUNT_ERROR_EMAIL_INVALID
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_EMAIL_INVALID");
            }
        }

        public static string IDS_ACCOUNT_ERROR_PASSWORD_WRONG
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_PASSWORD_WRONG");
            }
        }

        public static string IDS_ACCOUNT_ERROR_NETWORK_UNAVAILABLE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_ERROR_NETWORK_UNAVAILABLE");
            }
        }

        /// <summary>
        /// This key is the only BUBBLE entry under the IDS_ACCOUNT prefix. It is looked up like any
        /// other; the prefix has no effect on the call.
        /// </summary>
        public static string IDS_ACCOUNT_BUBBLE_NEW_ACCOUNT_CREATED
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_ACCOUNT_BUBBLE_NEW_ACCOUNT_CREATED");
            }
        }

        /// <summary>
        /// The APP_STORE_PURCHASES group starts here. SHOW_DETAILS and HIDE_DETAILS further down
        /// are separate keys, so a toggle has to read the one that matches its state each time the
        /// state changes.
        /// </summary>
        public static string IDS_APP_STORE_PURCHASES_TITLE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_TITLE");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_DESCRIPTION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_DESCRIPTION");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_PRODUCTS
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_PRODUCTS");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_TRIALS
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_TRIALS");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_SHOW_DETAILS
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_SHOW_DETAILS");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_HIDE_DETAILS
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_HIDE_DETAILS");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_VERSION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_VERSION");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_ORDER_DATE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_ORDER_DATE");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_TRIAL_EXPIRED
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_TRIAL_EXPIRED");
            }
        }

        /// <summary>
        /// This getter takes no argument and inserts no number. Any day count shown with this text
        /// has to be combined with it by the caller.
        /// </summary>
        public static string IDS_APP_STORE_PURCHASES_REMAINED_DAYS
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_REMAINED_DAYS");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_GET_FULL_VERSION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_GET_FULL_VERSION");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_REMOVE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_REMOVE");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_ADD_SERIAL_NUMBER
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_ADD_SERIAL_NUMBER");
            }
        }

        /// <summary>
        /// SERIAL_NUMBER and ADD_SERIAL_NUMBER above are two keys, and both are separate from the
        /// SERIAL_NUMBER_SETUP keys at the end of the class.
        /// </summary>
        public static string IDS_APP_STORE_PURCHASES_SERIAL_NUMBER
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_SERIAL_NUMBER");
            }
        }

        public static string IDS_APP_STORE_PURCHASES_ACTIVE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_PURCHASES_ACTIVE");
            }
        }

        /// <summary>
        /// The two PHOTOBOOK_ORDERS keys sit between APP_STORE keys. Their placement has no effect,
        /// because each getter sends only its own literal.
        /// </summary>
        public static string IDS_PHOTOBOOK_ORDERS_TITLE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PHOTOBOOK_ORDERS_TITLE");
            }
        }

        public static string IDS_PHOTOBOOK_ORDERS_DESCRIPTION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_PHOTOBOOK_ORDERS_DESCRIPTION");
            }
        }

        /// <summary>
        /// The twelve BUBBLE properties from MOVE_IT through PLAY_TO each resolve their own key.
        /// Showing several bubbles means one loader call per bubble per read.
        /// </summary>
        public static string IDS_APP_STORE_BUBBLE_MOVE_IT
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_MOVE_IT");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_BLUE_RAY
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_BLUE_RAY");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_CODEC_PACK
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_CODEC_PACK");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_PERFECT_VIDEO
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_PERFECT_VIDEO");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_DVD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_DVD");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_DATA_BURN
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_DATA_BURN");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_SLIDESHOW_THEME
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_SLIDESHOW_THEME");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_FACES
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_FACES");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_BURN_HD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_BURN_HD");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_STREAMING
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_STREAMING");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_HDAUDIO
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_HDAUDIO");
            }
        }

        public static string IDS_APP_STORE_BUBBLE_PLAY_TO
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_BUBBLE_PLAY_TO");
            }
        }

        /// <summary>
        /// The three ACQUIRE_TOKEN keys, PROMPT, PASSWORD and OK, are independent. A prompt that
        /// uses all three makes three separate lookups.
        /// </summary>
        public static string IDS_APP_STORE_ACQUIRE_TOKEN_PROMPT
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_ACQUIRE_TOKEN_PROMPT");
            }
        }

        public static string IDS_APP_STORE_ACQUIRE_TOKEN_PASSWORD
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_ACQUIRE_TOKEN_PASSWORD");
            }
        }

        public static string IDS_APP_STORE_ACQUIRE_TOKEN_OK
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_APP_STORE_ACQUIRE_TOKEN_OK");
            }
        }

        /// <summary>
        /// This key uses the IDS_DATABASE prefix but follows the same getter pattern. Nothing here
        /// depends on any database state; only the literal is passed on.
        /// </summary>
        public static string IDS_DATABASE_RESET_ERROR_MESSAGE
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_DATABASE_RESET_ERROR_MESSAGE");
            }
        }

        /// <summary>
        /// The SERIAL_NUMBER_SETUP keys from CAPTION through EXIST close the class. New entries can
        /// be added after them, following the same name-equals-key rule.
        /// </summary>
        public static string IDS_SERIAL_NUMBER_SETUP_CAPTION
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SERIAL_NUMBER_SETUP_CAPTION");
            }
        }

        public static string IDS_SERIAL_NUMBER_SETUP_OK
        {
            get
            {
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SERIAL_NUMBER_SETUP_OK");
            }
        }

        public static string IDS_SERIAL_NUMBER_SETUP_EXIST
        {
            get
            {
                // As in every getter here, there is no check before or after the call. Whether the
                // loader can serve strings at the moment of the read depends entirely on the
                // loader.
                return global::Elnolin.Sdk.Resources.StringLoader.LoadString("IDS_SERIAL_NUMBER_SETUP_EXIST");
            }
        }
    }
}
