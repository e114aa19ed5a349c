/*
 * Scans a file name for a subtitle language tag, such as a language joined to a subtitle marker,
 * and records the matching .NET culture. The constructor stores the name. DetectLanguage then
 * splits it into words and tries each word first as marker-plus-language, then as
 * language-plus-marker. On a hit it fills VideoSubtitleLanguage with the culture name and the
 * regex group that marks where the word sits in the name. VideoSubtitleLanguage stays null until
 * DetectLanguage finds a qualifying word.
 */
using Ellemex.Framework.MediaLibrary;
using Ellemex.Library.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    public class Language
    {
        private string fileName;
        /// <summary>
        /// Order matters: the first prefix that starts the word and leaves a known language wins,
        /// so "subsfr" tries "sfr" after "sub", then "fr" after "subs".
        /// </summary>
        private List<string> subtitlePrefixes = new List<string>()
        {
            "sub", "subs", "subbed", "custom subbed", "custom subs", "custom sub", "customsubbed", "customsubs", "customsub"
            , "st", "vost", "subforced", "fansub", "hardsub"
        };
        /// <summary>
        /// Tried with EndsWith in list order, and the first suffix that ends the word decides the
        /// outcome for that word.
        /// </summary>
        private List<string> subtitleSuffixes = new List<string>()
        {
            "sub", "subs", "subbed", "custom subbed", "custom subs", "custom sub", "customsubbed", "customsubs", "customsub"
            , "subforced", "fansub", "hardsub"
        };

        public Language(string fileName)
        {
            this.fileName = fileName;
        }

        public MovieProperty VideoLanguage { get; set; }

        public MovieProperty VideoSubtitleLanguage { get; set; }

        /// <summary>
        /// Each qualifying word replaces VideoSubtitleLanguage with a new property, so the last
        /// matching word in the name wins. fileName must not be null, since Split is called on it
        /// directly.
        /// </summary>
        public void DetectLanguage()
        {
            // Consecutive separators, as in "a - b", yield empty words, which are skipped below.
            string[] words = fileName.Split(".,_- ()[]{}!@#$%^&+".ToArray());
            int index = 0;
            foreach (string word in words)
            {
                if (word.IsNullOrEmpty())
                    index++;
                else
                {
                    bool bIsLanguage = false;
                    foreach (string prefix in subtitlePrefixes)
                    {
                        if (word.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                        {
                            string wordLanguage = word.Substring(prefix.Length);
                            
                            // A word that equals the prefix, such as "sub" against "sub", leaves
                            // nothing and ends the prefix pass at once, skipping later prefixes;
                            // the suffix pass still runs.
                            if (wordLanguage.IsNullOrEmpty()) 
                                break;

                            // A culture matches when the text equals its name, its two- or
                            // three-letter ISO code, its three-letter Windows code or its display
                            // name, ignoring case; the first such culture in GetCultures order is
                            // taken. DisplayName follows the current UI culture, so full language
                            // names match only in that language.
                            CultureInfo language = CultureInfo.GetCultures(CultureTypes.AllCultures)
                                .FirstOrDefault(item => string.Compare(item.Name, wordLanguage, StringComparison.OrdinalIgnoreCase) == 0
                                                        || string.Compare(item.TwoLetterISOLanguageName, wordLanguage, StringComparison.OrdinalIgnoreCase) == 0
                                                        || string.Compare(item.ThreeLetterISOLanguageName, wordLanguage, StringComparison.OrdinalIgnoreCase) == 0
                                                        || string.Compare(item.ThreeLetterWindowsLanguageName, wordLanguage, StringComparison.OrdinalIgnoreCase) == 0
                                                        || string.Compare(item.DisplayName, wordLanguage, StringComparison.OrdinalIgnoreCase) == 0);
                            // An unknown language moves on to the next prefix; if none matches,
                            // the suffix pass runs.
                            if (language == null)
                                continue;

                            bIsLanguage = true;

                            VideoSubtitleLanguage = new MovieProperty("SubtitleLanguage");
                            VideoSubtitleLanguage.Value = language.Name;

                            // The word is put back between two separator characters so that the
                            // capture marks its place in the original name. A word at the very
                            // start or end, with no separator on that side, fails to match, so
                            // ValueGroup stays unset while Value is kept.
                            var v = @"[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+](" + word + @")[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]";
                            var match = Regex.Match(fileName, v, RegexOptions.IgnoreCase);
                            if (match.Success && match.Groups.Count > 1)
                                VideoSubtitleLanguage.ValueGroup = match.Groups[1];

                            break;
                        }
                    }

                    if (!bIsLanguage)
                    {
                        foreach (string suffix in subtitleSuffixes)
                        {
                            if (word.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                            {
                                // For "frsubs" the first suffix, "sub", is not at the end, but
                                // "subs" is, leaving "fr" to look up.
                                string wordLanguage = word.Substring(0, word.Length-suffix.Length);
                                if (wordLanguage.IsNullOrEmpty())
                                    break;

                                CultureInfo language = CultureInfo.GetCultures(CultureTypes.AllCultures)
                                    .FirstOrDefault(item => string.Compare(item.Name, wordLanguage, StringComparison.OrdinalIgnoreCase) == 0
                                                            || string.Compare(item.TwoLetterISOLanguageName, wordLanguage, StringComparison.OrdinalIgnoreCase) == 0
                                                            || string.Compare(item.ThreeLetterISOLanguageName, wordLanguage, StringComparison.OrdinalIgnoreCase) == 0
                                                            || string.Compare(item.ThreeLetterWindowsLanguageName, wordLanguage, StringComparison.OrdinalIgnoreCase) == 0
                                                            || string.Compare(item.DisplayName, wordLanguage, StringComparison.OrdinalIgnoreCase) == 0);
                                // Unlike the prefix pass, an unknown language ends the suffix pass
                                // instead of trying the next suffix.
                                if (language == null)
                                    break;

                                bIsLanguage = true;

                                VideoSubtitleLanguage = new MovieProperty("SubtitleLanguage");
                                VideoSubtitleLanguage.Value = language.Name;

                                var v = @"[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+](" + word + @")[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]";
                                var match = Regex.Match(fileName, v, RegexOptions.IgnoreCase);
                                if (match.Success && match.Groups.Count > 1)
                                    VideoSubtitleLanguage.ValueGroup = match.Groups[1];


                                break;
                            }
                        }
                    }

                    index++;
                }
            }

        }
    }
}
