/*
 * Holds fixed links for the legal pages, one privacy link per supported language, and several
 * store and hardware pages. It also holds a nested configuration type that turns a culture into
 * the matching privacy link. BIUGlobalConfiguration takes a CultureInfo (or null) and settles on a
 * culture. It then looks up that culture's LCID in a fixed switch to pick one of the
 * WindowsStore_Privacy constants. Because the links are constants, the nested class reads them by
 * their short names without needing any BIUHelper instance.
 */
using System.Globalization;
using Utilities;

namespace BackItUp.Infrastructure
{
    public class BIUHelper
    {
        // Privacy URL
        public const string PrivacyPolicyUrl = "https://www.vendor.example/redir.php?id=137";

        // Terms of Service URL
        public const string TermsOfServiceUrl = "https://www.vendor.example/enu/corp-legal/terms-conditions.php";
        #region Windows Store Language support        
        /// <summary>
        /// Per-language privacy links. Each one is selected by one or more cases of the LCID switch
        /// below; PTB serves two of them, and ENU is also the fallback for any unlisted culture.
        /// </summary>
        public const string WindowsStore_Privacy_CHS = "https://www.vendor.example/chs/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_CHT = "https://www.vendor.example/cht/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_NLD = "https://www.vendor.example/nld/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_ENU = "https://www.vendor.example/enu/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_FRA = "https://www.vendor.example/fra/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_DEU = "https://www.vendor.example/deu/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_ITA = "https://www.vendor.example/ita/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_JPN = "https://www.vendor.example/jpn/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_KOR = "https://www.vendor.example/kor/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_PLK = "https://www.vendor.example/plk/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_PTB = "https://www.vendor.example/eng/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_RUS = "https://www.vendor.example/rus/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_ESP = "https://www.vendor.example/esp/corp-legal/privacy.php";
        public const string WindowsStore_Privacy_TRK = "https://www.vendor.example/eng/corp-legal/privacy.php";

        #endregion

        /// <summary>
        /// Store-front and hardware page links kept beside the privacy links; the configuration
        /// class below does not read them.
        /// </summary>
        public const string EllemexStore_On_AppStore = "https://apps.apple.com/us/developer/example-vendor/id000000000";
        public const string EllemexStore_On_MacAppStore = "https://apps.apple.com/us/developer/example-vendor/id000000000";
        public const string EllemexStore_On_GooglePlay = "https://play.google.com/store/apps/dev?id=0000000000000000000";
        public const string EllemexStore_On_MicrosoftStore = "https://apps.microsoft.com/search/publisher?name=Example%20Vendor";
        public const string EllemexStore_On_Amazon = "http://www.vendor.example/redir.php?id=16579";
        public const string EllemexStore_On_Steam = "https://store.steampowered.com/search/?publisher=Example%20Vendor";
        public const string EllemexStore_Hardware = "https://www.vendor.example/eng/products/hardware/index.php";

        /// <summary>
        /// Settings derived once, at construction: a culture and the privacy link that matches it.
        /// Culture has a private setter, so it is fixed after the constructor, while
        /// WindowsStorePrivacyUrl can still be overwritten later.
        /// </summary>
        public class BIUGlobalConfiguration
        {
            #region Properties
            #region Culture
            /// <summary>
            /// Gets or sets Culture of the user
            /// </summary>
            /// <value>The Culture.</value>
            public CultureInfo Culture { get; private set; }
            #endregion

            #region WindowsStorePrivacyUrl
            /// <summary>
            /// Gets or sets the string value of windows store privacy url
            /// </summary>
            /// <value>The windows store privacy url.</value>
            public string WindowsStorePrivacyUrl { get; set; }
            #endregion

            #endregion

            /// <summary>
            /// The culture is resolved first because the switch below reads Culture.LCID, which
            /// would throw on null. Example: new CultureInfo("de-DE") has LCID 1031 and gets the
            /// DEU link.
            /// </summary>
            public BIUGlobalConfiguration(CultureInfo culture)
            {
                // A null culture is replaced by LCID 1033, which the switch labels English (United
                // States), so Culture is never null.
                if (culture == null)
                {
                    Culture = new CultureInfo(1033);
                }
                else
                {
                    Culture = culture;
                }

                // This preset gives the property a value before the switch runs; the switch's
                // default case assigns the same link.
                WindowsStorePrivacyUrl = WindowsStore_Privacy_ENU;
                // Matching is by exact LCID, not by language. For example, fr-CA has LCID 3084
                // rather than 1036, so it falls to default and gets the ENU link.
                switch (Culture.LCID)
                {
                    case 2052: // Chinese (Simplified)
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_CHS;
                        break;
                    case 1028: // Chinese (Traditional)
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_CHT;
                        break;
                    case 1043: // Dutch
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_NLD;
                        break;
                    case 1033: // English (United States)
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_ENU;
                        break;
                    case 1036: // French
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_FRA;
                        break;
                    case 1031: // German
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_DEU;
                        break;
                    case 1040: // Italian
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_ITA;
                        break;
                    case 1041: // Japanese
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_JPN;
                        break;
                    case 1042: // Korean
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_KOR;
                        break;
                    case 1045: // Polish
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_PLK;
                        break;
                    // Both Portuguese LCIDs, 2070 and 1046, resolve to the same PTB constant.
                    case 2070: // Portuguese (Portugal)
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_PTB;
                        break;
                    case 1046: // Portuguese (Brazil)
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_PTB;
                        break;
                    case 1049: // Russian
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_RUS;
                        break;
                    case 3082: // Spanish
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_ESP;
                        break;
                    case 1055: // Turkish
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_TRK;
                        break;
                    default:
                        WindowsStorePrivacyUrl = WindowsStore_Privacy_ENU;
                        break;
                }
            }
        }
    }
}
