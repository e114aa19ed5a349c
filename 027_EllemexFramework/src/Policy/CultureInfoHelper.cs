/*
 * Maps three-letter language codes to Windows LCIDs and resolves a requested culture to one the
 * application can use. A static table, filled once by the type initializer, records for each LCID
 * its code, a fallback LCID and its priority order. Each instance adds the installed cultures and
 * an allow rule, and a culture counts as usable only when it is supported, installed and allowed.
 * FindAvailableCulture returns the request if usable; otherwise GetAlternateCulture tries a
 * same-language table entry, then walks the fallback chain, then the en-US default.
 */
namespace Ellemex.Framework.Policy
{
    using Ellemex.Framework.Toolkit;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    internal class CultureInfoHelper
    {
        /// <summary>
        /// Keys are the upper-cased three-letter codes; every entry is written together with the
        /// other three collections by ProcessCode.
        /// </summary>
        private static readonly Dictionary<int, string> LCID2LangCode;
        private static readonly Dictionary<string, int> LangCode2LCID;
        /// <summary>
        /// Each LCID's next culture to try; 1033 maps to itself, so chains end there.
        /// </summary>
        private static readonly Dictionary<int, int> Fallbacks;
        /// <summary>
        /// Insertion order of the table, which GetAlternateCulture uses as priority when matching
        /// by two-letter ISO name.
        /// </summary>
        private static readonly List<int> SupportedLanguagesWithPrio;
        private static readonly CultureInfo defaultCulture;
        /// <summary>
        /// A deferred LINQ query, so each Any or Contains call rebuilds the cultures from the
        /// supplied names.
        /// </summary>
        private readonly IEnumerable<CultureInfo> InstalledLanguages;
        private readonly Predicate<CultureInfo> CheckAllowedLanguage;

        /// <summary>
        /// Dictionary.Add throws on a repeated code or LCID, so a duplicate row makes the type
        /// initializer fail and the class unusable.
        /// </summary>
        private static void ProcessCode(int lcid, int fallback, string tla)
        {
            string key = tla.ToUpperInvariant();
            LangCode2LCID.Add(key, lcid);
            LCID2LangCode.Add(lcid, key);
            Fallbacks.Add(lcid, fallback);
            SupportedLanguagesWithPrio.Add(lcid);
        }

        /// <summary>
        /// The collections must exist before ProcessLanguageCodes fills them.
        /// </summary>
        static CultureInfoHelper()
        {
            LCID2LangCode = new Dictionary<int, string>();
            LangCode2LCID = new Dictionary<string, int>();
            Fallbacks = new Dictionary<int, int>();
            SupportedLanguagesWithPrio = new List<int>();
            defaultCulture = new CultureInfo("en-US");
            ProcessLanguageCodes();
        }

        private static void ProcessLanguageCodes()
        {
            ProcessCode(1033, 1033, "ENU");
            ProcessCode(2057, 1033, "ENG");
            ProcessCode(4105, 1033, "ENC");
            ProcessCode(3081, 1033, "ENA");
            ProcessCode(1058, 1033, "UKR");
            ProcessCode(1041, 1033, "JPN");
            ProcessCode(1049, 1033, "RUS");
            ProcessCode(1031, 1033, "DEU");
            ProcessCode(1036, 1033, "FRA");
            ProcessCode(3084, 1036, "FRC");
            ProcessCode(1040, 1033, "ITA");
            ProcessCode(1046, 1033, "PTB");
            ProcessCode(2070, 1046, "PTG");
            ProcessCode(1030, 1033, "DAN");
            ProcessCode(1043, 1033, "NLD");
            ProcessCode(1028, 1033, "CHT");
            ProcessCode(2052, 1028, "CHS");
            ProcessCode(3076, 1028, "ZHH");
            ProcessCode(4100, 1028, "ZHI");
            ProcessCode(5124, 1028, "ZHM");
            ProcessCode(1035, 1033, "FIN");
            ProcessCode(1038, 1033, "HUN");
            ProcessCode(1045, 1033, "PLK");
            ProcessCode(1053, 1033, "SVE");
            ProcessCode(1044, 1033, "NOR");
            ProcessCode(1029, 1033, "CSY");
            ProcessCode(1042, 1033, "KOR");
            ProcessCode(1051, 1033, "SKY");
            ProcessCode(1060, 1033, "SLV");
            ProcessCode(1032, 1033, "ELL");
            ProcessCode(1055, 1033, "TRK");
            ProcessCode(1054, 1033, "THA");

            /* Spanish */
            ProcessCode(3082, 1033, "ESN");
            // Regional variants fall back to 3082, which falls back to 1033, e.g. 1034 -> 3082 ->
            // 1033.
            ProcessCode(1034, 3082, "ESP"); // Spanish - Spain (Traditional Sort)
            ProcessCode(11274, 3082, "ESS"); // Spanish - Argentina
            ProcessCode(16394, 3082, "ESB"); // Spanish - Bolivia
            ProcessCode(13322, 3082, "ESL"); // Spanish - Chile
            ProcessCode(9226, 3082, "ESO"); // Spanish - Colombia
            ProcessCode(5130, 3082, "ESC"); // Spanish - Costa Rica
            ProcessCode(7178, 3082, "ESD"); // Spanish - Dominican Republic
            ProcessCode(12298, 3082, "ESF"); // Spanish - Ecuador
            ProcessCode(17418, 3082, "ESE"); // Spanish - El Salvador
            ProcessCode(4106, 3082, "ESG"); // Spanish - Guatemala
            ProcessCode(18442, 3082, "ESH"); // Spanish - Honduras
            ProcessCode(2058, 3082, "ESM"); // Spanish - Mexico
            ProcessCode(19466, 3082, "ESI"); // Spanish - Nicaragua
            ProcessCode(6154, 3082, "ESA"); // Spanish - Panama
            ProcessCode(15370, 3082, "ESZ"); // Spanish - Paraguay
            ProcessCode(10250, 3082, "ESR"); // Spanish - Peru
            ProcessCode(20490, 3082, "ESU"); // Spanish - Puerto Rico
            ProcessCode(14346, 3082, "ESY"); // Spanish - Uruguay
            ProcessCode(8202, 3082, "ESV"); // Spanish - Venezuela
            ProcessCode(1027, 3082, "CAT"); // Catalan
            ProcessCode(1050, 1033, "HRV"); // Croatian

            /* Arabic */
            ProcessCode(1025, 1033, "ARA");
            ProcessCode(5121, 1025, "ARG"); // Arabic - Algeria
            ProcessCode(15361, 1025, "ARH"); // Arabic - Bahrain
            ProcessCode(3073, 1025, "ARE"); // Arabic - Egypt
            ProcessCode(2049, 1025, "ARI"); // Arabic - Iraq
            ProcessCode(11265, 1025, "ARJ"); // Arabic - Jordan
            ProcessCode(13313, 1025, "ARK"); // Arabic - Kuwait
            ProcessCode(12289, 1025, "ARB"); // Arabic - Lebanon
            ProcessCode(4097, 1025, "ARL"); // Arabic - Libya
            ProcessCode(6145, 1025, "ARM"); // Arabic - Morocco
            ProcessCode(8193, 1025, "ARO"); // Arabic - Oman
            ProcessCode(16385, 1025, "ARQ"); // Arabic - Qatar
            ProcessCode(10241, 1025, "ARS"); // Arabic - Saudi Arabia
            ProcessCode(7169, 1025, "ART"); // Arabic - Tunisia
            ProcessCode(14337, 1025, "ARU"); // Arabic - U.A.E.
            ProcessCode(9217, 1025, "ARY"); // Arabic - Yemen

            ProcessCode(1037, 1033, "HEB");
            ProcessCode(1057, 1033, "IND");
            ProcessCode(1086, 1033, "MSL");
        }

        public CultureInfoHelper(IEnumerable<string> installedLanguages, Predicate<CultureInfo> checkAllowedLanguage)
        {
            // Names that are not valid culture names yield null from CreateFromQualifiedName and
            // are dropped.
            InstalledLanguages = from name in installedLanguages
                                 select CreateFromQualifiedName(name) into ci
                                 where ci != null
                                 select ci;
            // Fails when no supplied name parses as a culture, not only when the list is empty.
            if (!InstalledLanguages.Any())
            {
                throw new FrameworkException("No languages installed for the application");
            }
            // A null predicate allows every culture.
            CheckAllowedLanguage = checkAllowedLanguage ?? (ci => true);
        }

        public static CultureInfo CreateFromQualifiedName(string name)
        {
            // ArgumentNullException and CultureNotFoundException both derive from
            // ArgumentException, so a null or unknown name also returns null.
            try
            {
                return new CultureInfo(name);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// Case-insensitive lookup of the three-letter table; it does not accept culture names such
        /// as "en-US".
        /// </summary>
        public static CultureInfo CreateFrom3LetterWindowsName(string name)
        {
            var upperInvariant = name.ToUpperInvariant();

            if (!LangCode2LCID.ContainsKey(upperInvariant))
            {
                return null;
            }
            return new CultureInfo(LangCode2LCID[upperInvariant]);
        }

        /// <summary>
        /// Checks only the three-letter code table, not culture names.
        /// </summary>
        public bool IsLanguageSupported(string name)
        {
            string upperInvariant = name.ToUpperInvariant();
            return LangCode2LCID.ContainsKey(upperInvariant);
        }

        public bool IsLanguageSupported(CultureInfo ci)
        {
            return IsLanguageSupported(ci.LCID);
        }

        public bool IsLanguageSupported(int lcid)
        {
            return Fallbacks.ContainsKey(lcid);
        }

        public bool IsLanguageInstalled(string name)
        {
            var info = CreateFrom3LetterWindowsName(name);
            // An unknown code gives null, and the installed query never yields null, so the result
            // is false.
            return IsLanguageInstalled(info);
        }

        public bool IsLanguageInstalled(CultureInfo ci)
        {
            // Compares with CultureInfo equality against the parsed installed names.
            return InstalledLanguages.Contains(ci);
        }

        public bool IsLanguageInstalled(int lcid)
        {
            // new CultureInfo throws for an LCID the platform does not know.
            return IsLanguageInstalled(new CultureInfo(lcid));
        }

        public bool IsLanguageAllowed(string name)
        {
            string upperInvariant = name.ToUpperInvariant();
            // The support check runs first so the indexer never sees a missing key.
            return IsLanguageSupported(upperInvariant) && IsLanguageAllowed(LangCode2LCID[upperInvariant]);
        }

        public bool IsLanguageAllowed(CultureInfo ci)
        {
            return CheckAllowedLanguage(ci);
        }

        public bool IsLanguageAllowed(int lcid)
        {
            return IsLanguageAllowed(new CultureInfo(lcid));
        }

        /// <summary>
        /// Returns the upper-cased three-letter code, or null for an LCID not in the table.
        /// </summary>
        public static string GetNameFromLCID(int lcid)
        {
            if (!LCID2LangCode.ContainsKey(lcid))
            {
                return null;
            }
            return LCID2LangCode[lcid];
        }

        private bool IsLanguageGood(CultureInfo ci)
        {
            return IsLanguageSupported(ci) && IsLanguageInstalled(ci) && IsLanguageAllowed(ci);
        }

        /// <summary>
        /// Returns the request unchanged when usable; the result may be null when neither an
        /// alternate nor the default is usable.
        /// </summary>
        public CultureInfo FindAvailableCulture(CultureInfo ci)
        {
            if (ci == null)
            {
                return GetDefaultCulture();
            }
            if (!IsLanguageGood(ci))
            {
                return GetAlternateCulture(ci);
            }
            return ci;
        }

        public CultureInfo GetAlternateCulture(CultureInfo ci)
        {
            if (ci == null)
            {
                return null;
            }
            CultureInfo cultureInfo = ci;
            // Only a culture absent from the table is first matched to a table entry with the same
            // two-letter language, taking the earliest in priority order.
            if (!Fallbacks.ContainsKey(cultureInfo.LCID))
            {
                string twoLetterISOLanguageName = cultureInfo.TwoLetterISOLanguageName;
                using (List<int>.Enumerator enumerator = SupportedLanguagesWithPrio.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        int current = enumerator.Current;
                        // Cultures the platform cannot build are skipped silently.
                        try
                        {
                            var candidate = new CultureInfo(current);
                            if (candidate.TwoLetterISOLanguageName != twoLetterISOLanguageName)
                            {
                                continue;
                            }
                            if (IsLanguageSupported(new CultureInfo(current)))
                            {
                                cultureInfo = new CultureInfo(current);
                                break;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // A same-language match is returned right away if usable; otherwise its chain is
            // walked below.
            if ((cultureInfo.LCID != ci.LCID) && IsLanguageGood(cultureInfo))
            {
                return cultureInfo;
            }
            // Worked example: ci is 11274 but not installed; it is in the table, so the scan is
            // skipped, then 3082 and 1033 are tried, and 1033 repeats until the loop ends.
            int lcid = cultureInfo.LCID;
            // Bounding the walk by the table size stops self-links and cycles from looping
            // forever.
            for (int remaining = Fallbacks.Keys.Count; remaining > 0; remaining--)
            {
                if (!Fallbacks.ContainsKey(lcid))
                {
                    Logger.ErrorFormat("Fallback table broken, lcid {0} without successor", lcid);
                    break;
                }
                lcid = Fallbacks[lcid];
                try
                {
                    cultureInfo = new CultureInfo(lcid);
                }
                catch
                {
                    Logger.ErrorFormat("Cannot construct language, lcid {0}", lcid);
                    cultureInfo = null;
                }
                // The requested culture itself is never returned as its own alternate.
                if ((cultureInfo != null) && (cultureInfo.LCID != ci.LCID) && IsLanguageGood(cultureInfo))
                {
                    return cultureInfo;
                }
            }
            // null means the request was the default itself and nothing else in its chain was
            // usable; the default here is not checked for being usable.
            if (defaultCulture.LCID != ci.LCID)
            {
                return defaultCulture;
            }
            return null;
        }

        public CultureInfo FindAvailableCulture(string name)
        {
            // A three-letter code wins over a culture name; an input that is neither falls through
            // to the default.
            var info = CreateFrom3LetterWindowsName(name);
            if (info != null)
            {
                return FindAvailableCulture(info);
            }
            try
            {
                return FindAvailableCulture(new CultureInfo(name));
            }
            catch (ArgumentException)
            {
            }
            return GetDefaultCulture();
        }

        public CultureInfo GetDefaultCulture()
        {
            // null when en-US is not supported, installed or allowed for this instance.
            if (!IsLanguageGood(defaultCulture))
            {
                return null;
            }
            return defaultCulture;
        }
    }
}
