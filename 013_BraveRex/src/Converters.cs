using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

using BraveRex.Resources;


namespace BraveRex
{
    #region public class NotConverter : IValueConverter
    /// <summary>
    /// Converter interface for bool value inverting
    /// </summary>
    public class NotConverter : IValueConverter
    {
        /// <summary>
        /// Convert value from bool to !bool.
        /// </summary>
        /// <param name="value">bool value to be converted.</param>
        /// <param name="targetType">parameter is not used.</param>
        /// <param name="parameter">parameter is not used.</param>
        /// <param name="culture">parameter is not used.</param>
        /// <returns>Return converted value.</returns>
        public object Convert(object value, System.Type targetType,
           object parameter, System.Globalization.CultureInfo culture)
        {
           // Unboxing requires a bool. A null or other type throws instead of converting.
           return !(bool)value;
        }

        /// <summary>
        /// Convert value from bool to !bool.
        /// </summary>
        /// <param name="value">bool value to be converted.</param>
        /// <param name="targetType">parameter is not used.</param>
        /// <param name="parameter">parameter is not used.</param>
        /// <param name="culture">parameter is not used.</param>
        /// <returns></returns>
        public object ConvertBack(object value, System.Type targetType,
           object parameter, System.Globalization.CultureInfo culture)
        {
           return !(bool)value;
        }
    }
    #endregion

    #region public class CompositeConverter : IValueConverter

    [ContentProperty("Converters")]
    public class CompositeConverter : IValueConverter
    {
        /// <summary>
        /// Collection&lt;T&gt; wraps this list without copying it. Converters added through the
        /// content property therefore land here, even though each get returns a new wrapper.
        /// </summary>
        private readonly IList<IValueConverter> converters = new List<IValueConverter>();
        public Collection<IValueConverter> Converters
        {
           get { return new Collection<IValueConverter>(converters); }
        }

        /// <summary>
        /// Applies the converters in order, feeding each output to the next. With [A, B], the
        /// result is B(A(value)). Every step receives the final targetType.
        /// </summary>
        public object Convert(object value, Type targetType,
                              object parameter, CultureInfo culture)
        {
           foreach (var converter in Converters)
           {
              value = converter.Convert(value, targetType, parameter, culture);
           }

           return value;
        }

        /// <summary>
        /// Runs in reverse, so with [A, B] the result is A.ConvertBack(B.ConvertBack(value)).
        /// </summary>
        public object ConvertBack(object value, Type targetType,
                                  object parameter, CultureInfo culture)
        {
           foreach (var converter in Converters.Reverse())
           {
              value = converter.ConvertBack(value, targetType, parameter, culture);
           }
           return value;
        }
    }
    #endregion

    #region  convert for language culture that used in UI.

    /// <summary>
    /// Maps supported LCIDs to 3-letter codes and resolves a usable UI culture. A culture is tried
    /// directly first, then through the fallback chain, then en-US.
    /// </summary>
    internal class CultureInfoHelper
    {
       #region the fields list
       /// <summary>
       /// A dictionary of supported languages with the keys as LCID
       /// and the value as 3-letter Windows codes.
       /// </summary>
       private static readonly Dictionary<int, string> LCID2LangCode;

       /// <summary>
       /// A dictionary of supported languages with the keys as 3-letter Windows codes
       /// and the value as LCID.
       /// </summary>
       private static readonly Dictionary<string, int> LangCode2LCID;

       /// <summary>
       /// A dictionary of alternative languages for a given LCID when the given
       /// langauge isn't available.
       /// </summary>
       private static readonly Dictionary<int, int> Fallbacks;

       /// <summary>
       /// A list of languages sorted by priority.
       /// </summary>
       private static readonly List<int> SupportedLanguagesWithPrio;

       /// <summary>
       /// The default culture (en-US).
       /// </summary>
       private static readonly System.Globalization.CultureInfo defaultCulture;

       /// <summary>
       /// A IEnumberable of the culture infos supported by the current product.
       /// </summary>
       private readonly IEnumerable<CultureInfo> InstalledLanguages;

       /// <summary>
       /// A simple check function to test if one language is allowed.
       /// </summary>
       private readonly Predicate<CultureInfo> CheckAllowedLanguage;

       #endregion

       #region helper function
       /// <summary>
       /// Dictionary.Add throws on a repeated LCID or code. A duplicate entry therefore fails the
       /// static constructor, and the type becomes unusable. Registration order sets the priority
       /// used by GetAlternateCulture.
       /// </summary>
       private static void ProcessCode(int lcid, int fallback, string tla)
        {
            var sTla = tla.ToUpperInvariant();
            LangCode2LCID.Add(sTla, lcid);
            LCID2LangCode.Add(lcid, sTla);
            Fallbacks.Add(lcid, fallback);
            SupportedLanguagesWithPrio.Add(lcid);
        }

       #endregion

       static CultureInfoHelper()
        {
            LCID2LangCode = new Dictionary<int, string>();
            LangCode2LCID = new Dictionary<string, int>();
            Fallbacks = new Dictionary<int, int>();
            SupportedLanguagesWithPrio = new List<int>();

            defaultCulture = new System.Globalization.CultureInfo("en-US");

            //initial the language mapping map.
            ProcessLanguageCodes();
        }


       /// <summary>
       /// Each entry is (LCID, fallback LCID, code). Chains end at 0x0409, which points to itself.
       /// For example, 0x040A goes to 0x0C0A and then to 0x0409.
       /// </summary>
       private static void ProcessLanguageCodes()
        {
            //Should fallback to en-US.
            ProcessCode(0x0409, 0x0409, "ENU");
            ProcessCode(0x0809, 0x0409, "ENG");
            ProcessCode(0x1009, 0x0409, "ENC");
            ProcessCode(0x0C09, 0x0409, "ENA");
            ProcessCode(0x0422, 0x0409, "UKR");
            ProcessCode(0x0411, 0x0409, "JPN");
            ProcessCode(0x0419, 0x0409, "RUS");
            ProcessCode(0x0407, 0x0409, "DEU");
            ProcessCode(0x040c, 0x0409, "FRA");
            ProcessCode(0x0C0C, 0x040C, "FRC");
            ProcessCode(0x0410, 0x0409, "ITA");
            ProcessCode(0x0416, 0x0409, "PTB");
            ProcessCode(0x0816, 0x0416, "PTG");
            ProcessCode(0x0406, 0x0409, "DAN");
            ProcessCode(0x0413, 0x0409, "NLD");

            ProcessCode(0x0404, 0x0409, "CHT");
            ProcessCode(0x0804, 0x0404, "CHS");
            ProcessCode(0x0C04, 0x0404, "ZHH");
            ProcessCode(0x1004, 0x0404, "ZHI");
            ProcessCode(0x1404, 0x0404, "ZHM");

            ProcessCode(0x040B, 0x0409, "FIN");
            ProcessCode(0x040E, 0x0409, "HUN");
            ProcessCode(0x0415, 0x0409, "PLK");

            ProcessCode(0x041D, 0x0409, "SVE");
            ProcessCode(0x0414, 0x0409, "NOR");
            ProcessCode(0x0405, 0x0409, "CSY");
            ProcessCode(0x0412, 0x0409, "KOR");

            ProcessCode(0x041B, 0x0409, "SKY");
            ProcessCode(0x0424, 0x0409, "SLV");
            ProcessCode(0x0408, 0x0409, "ELL");
            ProcessCode(0x041F, 0x0409, "TRK");
            ProcessCode(0x041E, 0x0409, "THA");

            ProcessCode(0x0C0A, 0x0409, "ESN");
            ProcessCode(0x040A, 0x0C0A, "ESP");
            ProcessCode(0x2C0A, 0x0C0A, "ESS");
            ProcessCode(0x400A, 0x0C0A, "ESB");
            ProcessCode(0x340A, 0x0C0A, "ESL");
            ProcessCode(0x240A, 0x0C0A, "ESO");
            ProcessCode(0x140A, 0x0C0A, "ESC");
            ProcessCode(0x1C0A, 0x0C0A, "ESD");
            ProcessCode(0x300A, 0x0C0A, "ESF");
            ProcessCode(0x440A, 0x0C0A, "ESE");
            ProcessCode(0x100A, 0x0C0A, "ESG");
            ProcessCode(0x480A, 0x0C0A, "ESH");
            ProcessCode(0x080A, 0x0C0A, "ESM");
            ProcessCode(0x4C0A, 0x0C0A, "ESI");
            ProcessCode(0x180A, 0x0C0A, "ESA");
            ProcessCode(0x3C0A, 0x0C0A, "ESZ");
            ProcessCode(0x280A, 0x0C0A, "ESR");
            ProcessCode(0x500A, 0x0C0A, "ESU");
            ProcessCode(0x380A, 0x0C0A, "ESY");
            ProcessCode(0x200A, 0x0C0A, "ESV");
            ProcessCode(0x0403, 0x0C0A, "CAT"); //has three different locale, we can not specify it.

            ProcessCode(0x041A, 0x0409, "HRV");

            ProcessCode(0x0401, 0x0409, "ARA");
            ProcessCode(0x1401, 0x0401, "ARG");
            ProcessCode(0x3C01, 0x0401, "ARH");
            ProcessCode(0x0C01, 0x0401, "ARE");
            ProcessCode(0x0801, 0x0401, "ARI");
            ProcessCode(0x2C01, 0x0401, "ARJ");
            ProcessCode(0x3401, 0x0401, "ARK");
            ProcessCode(0x3001, 0x0401, "ARB");
            ProcessCode(0x1001, 0x0401, "ARL");
            ProcessCode(0x1801, 0x0401, "ARM");
            ProcessCode(0x2001, 0x0401, "ARO");
            ProcessCode(0x4001, 0x0401, "ARQ");
            ProcessCode(0x2801, 0x0401, "ARS");
            ProcessCode(0x1c01, 0x0401, "ART");
            ProcessCode(0x3801, 0x0401, "ARU");
            ProcessCode(0x2401, 0x0401, "ARY");
            ProcessCode(0x040d, 0x0409, "HEB");
            ProcessCode(0x0421, 0x0409, "IND");
            ProcessCode(0x083e, 0x0409, "MSL");

        }

        #region construction function
        public CultureInfoHelper(IEnumerable<string> installedLanguages, Predicate<System.Globalization.CultureInfo> checkAllowedLanguage)
        {
            // This query is lazy. Any and Contains re-run it, enumerating the source and
            // re-parsing every name on each call. Names that do not parse are dropped.
            InstalledLanguages = installedLanguages.Select(CreateFromQualifiedName).Where(ci => ci != null);

            // At least one parsable language name is required.
            if (!InstalledLanguages.Any())
            {
                throw new Exception("No languages installed for the application");
            }
            CheckAllowedLanguage = checkAllowedLanguage ?? (ci => true);
        }

        #endregion

        #region private function

        public static CultureInfo CreateFromQualifiedName(string name)
        {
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
        /// Returns null for a code not in the table.
        /// </summary>
        public static CultureInfo CreateFrom3LetterWindowsName(string name)
        {
            string sTla = name.ToUpperInvariant();
            if (LangCode2LCID.ContainsKey(sTla))
            {
                return new CultureInfo(LangCode2LCID[sTla]);
            }

            return null;
        }

        public bool IsLanguageSupported(string name)
        {
            string sTla = name.ToUpperInvariant();
            return LangCode2LCID.ContainsKey(sTla);
        }

        public bool IsLanguageSupported(CultureInfo ci)
        {
            return IsLanguageSupported(ci.LCID);
        }

        /// <summary>
        /// Fallbacks and the code table are filled together, so either one answers support.
        /// </summary>
        public bool IsLanguageSupported(int lcid)
        {
            return Fallbacks.ContainsKey(lcid);
        }

        /// <summary>
        /// Checks if the language for a 3-letter windows language code is installed.
        /// </summary>
        /// <param name="name">The 3-letter windows language code.</param>
        /// <returns>Returns <c>true</c> if the language for this code is installed.</returns>
        public bool IsLanguageInstalled(string name)
        {
            // An unknown code gives null, which matches no installed culture.
            var ci = CreateFrom3LetterWindowsName(name);
            return IsLanguageInstalled(ci);
        }

        /// <summary>
        /// Checks if a specific language is installed.
        /// Fallbacks are not considered.
        /// </summary>
        /// <param name="ci">The CultureInfo of the language to check for.</param>
        /// <returns>Returns true is language from CultureInfo is installed.</returns>
        public bool IsLanguageInstalled(CultureInfo ci)
        {
            // Uses CultureInfo equality, so a neutral "fr" does not match "fr-FR".
            return InstalledLanguages.Contains(ci);
        }

        /// <summary>
        /// Checks if a specific language is installed.
        /// Fallbacks are not considered.
        /// </summary>
        /// <param name="lcid">The windows LCID of the language to check for.</param>
        /// <returns>Returns true is language from LCID is installed.</returns>
        public bool IsLanguageInstalled(int lcid)
        {
            return IsLanguageInstalled(new CultureInfo(lcid));
        }

        public bool IsLanguageAllowed(string name)
        {
            string sTla = name.ToUpperInvariant();
            // The support check short-circuits first, so the indexer is never reached for an
            // unknown code.
            return IsLanguageSupported(sTla) && IsLanguageAllowed(LangCode2LCID[sTla]);    
        }

        public bool IsLanguageAllowed(CultureInfo ci)
        {
            return CheckAllowedLanguage(ci);
        }

        public bool IsLanguageAllowed(int lcid)
        {
            return IsLanguageAllowed(new CultureInfo(lcid));
        }

        #endregion

        public static string GetNameFromLCID(int lcid)
        {
            return LCID2LangCode.ContainsKey(lcid) 
                ? LCID2LangCode[lcid]
                : null;
        }

        private bool IsLanguageGood(CultureInfo ci)
        {
            return IsLanguageSupported(ci) && IsLanguageInstalled(ci) && IsLanguageAllowed(ci);
        }

        /// <summary>
        /// A null input gives the default culture, which itself may be null. An unusable culture
        /// goes to GetAlternateCulture.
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

        /// <summary>
        /// Get an alternate culture info.
        /// </summary>
        /// <param name="ci">The CultureInfo for the language we want.</param>
        /// <returns>Returns the CultureInfo of an alternative fallback language for the given language.</returns>
        public CultureInfo GetAlternateCulture(CultureInfo ci)
        {
            if (ci == null)
            {
                return null;
            }

            var current = ci;

            // An LCID missing from the table is matched by two-letter ISO name against the
            // supported list in priority order, and the first hit wins. For example, de-AT
            // (0x0C07) resolves to 0x0407.
            if (!Fallbacks.ContainsKey(current.LCID))
            {
                //The language is not immediately supported, try to resolve resource culture, by seaching supported langauge.
                var twoTla = current.TwoLetterISOLanguageName;
                foreach (var lcid in SupportedLanguagesWithPrio)
                {
                    try
                    {
                        var test = new CultureInfo(lcid);
                        if (test.TwoLetterISOLanguageName != twoTla)
                            continue;

                        if (IsLanguageSupported(test))
                        {
                            current = test; //we found a parent langauge.In UI app, we can only support it, not neutual language.
                            break;
                        }
                    }
                    catch
                    {
                        //Ensure we're not going to crash more than normal if this throws.
                        //Should not happen due to Supported check.
                    }
                }
            }

            //If we have a good resource culture, descendant.
            if (current.LCID != ci.LCID && IsLanguageGood(current))
            {
                return current;
            }

            //chase the fallback chain
            int newLCID = current.LCID;
            // The loop is bounded by the table size, so the self-mapping at 0x0409, or any cycle,
            // cannot spin forever.
            for (int i = Fallbacks.Keys.Count; i > 0; i--)
            {
                if (!Fallbacks.ContainsKey(newLCID))
                {
                    break;
                }

                newLCID = Fallbacks[newLCID];

                try
                {
                    current = new CultureInfo(newLCID);
                }
                catch
                {
                    current = null;
                }

                if (current != null && current.LCID != ci.LCID && IsLanguageGood(current))
                {
                    return current;
                }
            }

            // Unlike GetDefaultCulture, en-US is returned here without checking that it is
            // installed or allowed.
            if (defaultCulture.LCID != ci.LCID)
                return defaultCulture;

            return null;
        }

        public CultureInfo FindAvailableCulture(string name)
        {
            // The 3-letter code is tried before the name is parsed as a culture name. A name that
            // parses as neither gives the default culture.
            var ci = CreateFrom3LetterWindowsName(name);
            if (ci != null)
            {
                return FindAvailableCulture(ci);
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

        /// <summary>
        /// Returns null when en-US is not supported, installed and allowed.
        /// </summary>
        public CultureInfo GetDefaultCulture()
        {
            if (IsLanguageGood(defaultCulture))
            {
                return defaultCulture;
            }
            return null;
        }
    }

    #endregion
}
