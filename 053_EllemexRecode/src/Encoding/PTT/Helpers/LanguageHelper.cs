/*
 * Builds, once per process, a table of languages known both to the transcoder library's language
 * enumerator and to .NET's neutral cultures, keyed by lowercase ISO 639-1 code. Lookups by two- or
 * three-letter code return the matching entry or the shared UndefinedLanguage, and never null.
 */
namespace Ellemex.Recode.Encoding.PTT.Helpers
{
    using NMTTranscoderLib;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    internal class LanguageHelper
    {
        /// <summary>
        /// Language class to describe languages
        /// </summary>
        public class Language
        {
            public Language(string iso639Alpha2, string iso639Alpha3B, string iso639Alpha3T, string displayName)
            {
                this.Iso639Alpha2 = iso639Alpha2;
                this.Iso639Alpha3B = iso639Alpha3B;
                this.Iso639Alpha3T = iso639Alpha3T;
                this.DisplayName = displayName;
            }
            public string Iso639Alpha2 { get; private set; }
            public string Iso639Alpha3B { get; private set; }
            public string Iso639Alpha3T { get; private set; }
            public string DisplayName { get; private set; }
        }

        /// <summary>
        /// Some special languages
        /// </summary>
        public static Language UndefinedLanguage;

        #region Implementation

        static LanguageHelper()
        {
            // Created first, so the fallback exists even if the enumeration below fails.
            LanguageHelper.UndefinedLanguage = new Language("??", "???", "???", Resources.StringLoader.Load("idsUnspecified"));
            _availableLanguages = new Dictionary<string, Language>();

            var cultures = new Dictionary<string, CultureInfo>();
            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.NeutralCultures))
            {
                if (culture.IsNeutralCulture)
                {
                    string language = culture.TwoLetterISOLanguageName.ToLower();
                    // When several neutral cultures share a two-letter code, the first one listed
                    // is kept and its DisplayName is used.
                    if (!cultures.ContainsKey(language))
                    {
                        cultures[language] = culture;
                    }
                }
            }
            try
            {
                var langManager = new NMLanguageEnumeratorClass();
                for (var c = 0; c < langManager.Count; c++)
                {
                    string iso639Alpha2, otherCode, iso639Alpha3B, iso639Alpha3T, name;
                    langManager.GetLanguageByIndex(c, out iso639Alpha2, out otherCode, out iso639Alpha3B, out iso639Alpha3T, out name);
                    CultureInfo culture;
                    var cultureInvariantName = iso639Alpha2.ToLower();
                    // Languages the enumerator knows but .NET has no neutral culture for are left
                    // out, so the table is the intersection of both lists.
                    if (cultures.TryGetValue(cultureInvariantName, out culture))
                    {
                        // Dictionary.Add throws on a repeated code; the catch below then ends the
                        // enumeration and keeps the languages added so far.
                        _availableLanguages.Add(cultureInvariantName, new Language(cultureInvariantName, iso639Alpha3B.ToLower(), iso639Alpha3T.ToLower(), culture.DisplayName));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Static field initializers run before the static constructor body, so this null is
        /// replaced by the dictionary built above.
        /// </summary>
        internal static Dictionary<string, Language> _availableLanguages = null;

        #endregion


        /// <summary>
        /// Return the list of languages available to program
        /// </summary>
        /// <returns>enumerable collection of languages</returns>
        public static IEnumerable<Language> AvailableLanguages()
        {
            // Yields in the dictionary's own order, which is not sorted by name or code.
            foreach (var language in _availableLanguages.Values)
            {
                yield return language;
            }
        }

        /// <summary>
        /// Retrieves a language object from the list of available languages from a given iso code.
        /// </summary>
        public static Language LanguageFromThreeLetterCode(string code)
        {
            // An empty code maps to UndefinedLanguage; a null code fails both Equals checks below
            // and ends up there as well.
            if (code == string.Empty)
            {
                return LanguageHelper.UndefinedLanguage;
            }
            // Matches either the bibliographic or the terminology code without regard to case, so
            // "ger" and "deu" both find German.
            var languages = _availableLanguages.Where(i => i.Value.Iso639Alpha3B.Equals(code, StringComparison.InvariantCultureIgnoreCase)
                || i.Value.Iso639Alpha3T.Equals(code, StringComparison.InvariantCultureIgnoreCase));
            if (languages != null && languages.Any())
            {
                return languages.FirstOrDefault().Value;
            }
            return LanguageHelper.UndefinedLanguage;
        }

        public static Language LanguageFromTwoLetterCode(string code)
        {
            Language language = LanguageHelper.UndefinedLanguage;
            if (code == string.Empty)
            {
                return language;
            }
            // Keys are lowercase and TryGetValue uses the default case-sensitive comparer, so "DE"
            // is not found and gives UndefinedLanguage; a null code makes TryGetValue throw
            // ArgumentNullException.
            if (!_availableLanguages.TryGetValue(code, out language))
            {
                language = LanguageHelper.UndefinedLanguage;
            }
            return language;
        }
    }
}
