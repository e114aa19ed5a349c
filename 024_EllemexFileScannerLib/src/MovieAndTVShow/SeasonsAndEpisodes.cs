using Ellemex.Library.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// This class provides the methods to detect the season and episode of a TV show
    /// </summary>
    public class SeasonsAndEpisodes
    {
        #region Fields

        /// <summary>
        /// These are the range words allowed between two numbers. discreteSeparatePattern is
        /// SeparatorPattern without '-' and space, so in the first four patterns '-' is read as a
        /// range separator and not as a list separator.
        /// </summary>
        private static string rangeSeparators = "(?:-|~|to|a)";
        private static string discreteSeparatePattern = @"\.,_\(\)\[\]\{\}!@#\$%\^&\+";

        /// <summary>
        /// Order matters, because DetectSeasonEpisode stops at the first pattern with any match and
        /// branches on its index. 0 and 1 are episode forms with an optional season (range, then
        /// list). 2 and 3 are season forms (range, then list). 4 is season words, 5 episode words,
        /// 6 a season with All, 7 "N of M episodes", and 8 any digit run. Range comes before list
        /// so S01E02-04 is read as a range. In patterns 0 to 3, group 1 holds the trailing range or
        /// list text. Moving a pattern means changing the order checks.
        /// </summary>
        private List<string> SeasonEpisodePatterns = new List<string>()
        {
            // The following 4 lines for `S01E02`.
            @"(?:s(?<season>\d+))?[" + discreteSeparatePattern + "]?(?:xE|Ex|EP|E|x)(?<episode>\\d+)((?:[" + discreteSeparatePattern + "]?" + rangeSeparators + "[" + discreteSeparatePattern + "]?(?:xE|Ex|EP|E|x)?(\\d+))+)",
            @"(?:s(?<season>\d+))?[" + discreteSeparatePattern + "]?(?:xE|Ex|EP|E|x)(?<episode>\\d+)((?:[" + discreteSeparatePattern + "]?(?:(?:and|et)[" + discreteSeparatePattern + "]?(?:xE|Ex|EP|E|x)?|(?:xE|Ex|EP|E|x))(\\d+))*)",
            @"s(?<season>\d+)((?:[" + discreteSeparatePattern + "]?" + rangeSeparators + "[" + discreteSeparatePattern + "]?s?(\\d+))+)",
            @"s(?<season>\d+)((?:[" + discreteSeparatePattern + "]?(?:(?:and|et)[" + discreteSeparatePattern + "]?s?|s)(\\d+))*)",
            @"(season|saison|serie|seasons|saisons|series)[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]?(?<season>\d+)[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]?(of|sur)?[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]?(?<count>\d+)?",
            @"(episode|episodes|ep)[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]?(?<episode>\d+)[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]?(of|sur)?[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]?(?<count>\d+)?",
            @"s?(?<season>\d+)[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]?(?:xE|Ex|EP|E|x)-?(?<all>(All))",
            @"(?<episode>\d+)[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]?(of|sur)[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]?(?<count>\d+)[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]?(episode|episodes|ep)",
            @"(?<episode>\d+)",
        };

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SeasonsAndEpisodes" /> class.
        /// </summary>
        public SeasonsAndEpisodes()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the TV show season.
        /// </summary>
        /// <value>
        /// The TV show season.
        /// </value>
        public MovieProperty TVShowSeason { get; set; }

        /// <summary>
        /// Gets or sets the TV show episode.
        /// </summary>
        /// <value>
        /// The TV show episode.
        /// </value>
        public MovieProperty TVShowEpisode { get; set; }

        #endregion

        #region Detect Methods

        /// <summary>
        /// Detects the season episode.
        /// </summary>
        /// <param name="name">The name.</param>
        public void DetectSeasonEpisode(string name)
        {
            // Tries the patterns in order and stops after the first one that matches anywhere.
            // Season and episode are set only while still null, so both come from that one match,
            // except that order 8 may replace them.
            int order = 0;
            foreach (string pattern in this.SeasonEpisodePatterns)
            {
                var matches = Regex.Matches(name, pattern, RegexOptions.IgnoreCase);
                if (matches != null && matches.Count > 0)
                {
                    // A match is chosen in this order: first one containing both s and e in any
                    // case, then the first not at index 0, then the first. A match at the start of
                    // the name is used only when nothing else matched.
                    Match match = null;
                    foreach (Match m in matches)
                    {
                        string value = m.Value;
                        if (value.Contains("S") || value.Contains("s"))
                        {
                            if (value.Contains("E") || value.Contains("e"))
                            {
                                match = m;
                                break;
                            }
                        }
                    }

                    if (match == null)
                    {
                        foreach (Match m in matches)
                        {
                            if (m != null && m.Index != 0)
                            {
                                match = m;
                                break;
                            }
                        }
                    }

                    if (match == null)
                    {
                        match = matches[0];
                    }

                    if (match != null)
                    {
                        #region Group Season Process
                        if (this.TVShowSeason == null)
                        {
                            string seasonValue = match.Groups["season"].Value;
                            if (!seasonValue.IsNullOrEmpty())
                            {
                                this.TVShowSeason = new MovieProperty("Season");
                                // Both season and episode keep the whole match as their span, so
                                // the caller blanks all of S01E02, not only the digits.
                                this.TVShowSeason.ValueGroup = match.Groups[0];
                                this.TVShowSeason.Value = seasonValue;
                            }
                        }
                        #endregion

                        #region Group Episode Process
                        if (this.TVShowEpisode == null)
                        {
                            // Episode
                            string episodeValue = match.Groups["episode"].Value;
                            if (!episodeValue.IsNullOrEmpty())
                            {
                                this.TVShowEpisode = new MovieProperty("Episode");
                                this.TVShowEpisode.ValueGroup = match.Groups[0];
                                this.TVShowEpisode.Value = episodeValue;
                            }
                            else
                            {
                                // All
                                string allValue = match.Groups["all"].Value;
                                if (!allValue.IsNullOrEmpty())
                                {
                                    this.TVShowEpisode = new MovieProperty("Episode");
                                    this.TVShowEpisode.ValueGroup = match.Groups[0];
                                    this.TVShowEpisode.Value = allValue;
                                }
                            }
                        }
                        #endregion

                        #region Parse episodes
                        // For patterns 0 to 3, group 1 is appended to the first number and passed
                        // to Parse. S01E02-04 gives episode "02" plus "-04", parsed to "02-04".
                        // S01E02E03 falls to pattern 1 and gives "02,03". S01-S03 gives season
                        // "01" plus "-S03", parsed to "01-03". An empty group 1 leaves the single
                        // number.
                        if (order < 4)
                        {
                            if (match.Groups.Count > 1 && match.Groups[1] != match.Groups["season"] && match.Groups[1] != match.Groups["episode"])
                            {
                                // Special process for `S01E02` case
                                if (order < 2 && this.TVShowEpisode != null)
                                {
                                    // Pattern support the multi-episode, for example- `S01E02-04`
                                    // Here we parser the multi-episode and get the multi-episode - `Episode: [2, 3, 4]`
                                    // Group 1 is the episode range.
                                    this.TVShowEpisode.Value = this.Parse(this.TVShowEpisode.Value + match.Groups[1].Value);
                                }
                                else if (order >= 2 && order < 4 && this.TVShowSeason != null)
                                {
                                    // Pattern support the multi-season
                                    // Group 1 is the season range
                                    this.TVShowSeason.Value = this.Parse(this.TVShowSeason.Value + match.Groups[1].Value);
                                }
                            }
                        }
                        else if (order == 8)
                        {
                            // A bare number between 100 and 10000 holds the season and the episode,
                            // the last two digits are the episode, for example: 5020 => Season: 50, Episode: 20
                            if (match.Groups.Count > 1 && this.TVShowEpisode != null)
                            {
                                // Only 101 to 9999 are split: the last two digits become the
                                // episode and the rest the season, both spanning the whole match.
                                // For example, 0102 parses as 102 and gives season "01" and
                                // episode "02", and 5020 gives 50 and 20.
                                long tempNumber = -1;
                                if (long.TryParse(this.TVShowEpisode.Value, out tempNumber) && tempNumber > 100 && tempNumber < 10000)
                                {
                                    string tempEpisode = this.TVShowEpisode.Value.Substring(this.TVShowEpisode.Value.Count() - 2);

                                    string tempSeason = this.TVShowEpisode.Value.Substring(0, this.TVShowEpisode.Value.Count() - 2);
                                    this.TVShowSeason = new MovieProperty("Season");
                                    this.TVShowSeason.ValueGroup = match.Groups[0];
                                    this.TVShowSeason.Value = tempSeason;

                                    this.TVShowEpisode = new MovieProperty("Episode");
                                    this.TVShowEpisode.ValueGroup = match.Groups[0];
                                    this.TVShowEpisode.Value = tempEpisode;
                                }
                            }
                        }
                        #endregion

                        break;
                    }
                }

                ++order;
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Parses the specified season episodes.
        /// </summary>
        /// <param name="seasonEpisodes">The season episodes.</param>
        /// <returns></returns>
        private string Parse(string seasonEpisodes)
        {
            // Upper-cases the text and splits it on the marker words and separator characters. If
            // the text, with the words AND and ET taken out, holds '-', '~', 'TO' or 'A' in any
            // case, the result is the first and last piece joined
            // by '-'. Otherwise all pieces are joined by commas, so "02.03.04" gives "02,03,04".
            // When that yields nothing, as with a range of one piece, the input is returned
            // unchanged.
            var result = string.Empty;

            // FYI: http://regex101.com/
            string[] ranges = new[] { "-", "~", "TO", "A" };
            string[] items = new[] { "S", "XE", "EX", "EP", "ET", "E", "X", "AND", "-", "~", "TO", "A", ".", ",", "_", "(", ")", "[", "]", "{", "}", "!", "@", "#", "$", "%", "^", "&" };
            var tempNames = seasonEpisodes.ToUpperInvariant().Split(items, StringSplitOptions.RemoveEmptyEntries);
            if (ranges.Any(item => seasonEpisodes.ToUpperInvariant().Replace("AND", string.Empty).Replace("ET", string.Empty).Contains(item)))
            {
                // The current pattern is a ranging type, such as 01-04
                if (tempNames.Count() > 1)
                {
                    // The index 0 is the start number
                    // The last index is the end number
                    result = tempNames.ElementAt(0) + "-" + tempNames.ElementAt(tempNames.Count() - 1);
                }
            }
            else
            {
                // The current pattern is a discrete type, such as 01.02.03.04
                foreach (var name in tempNames)
                {
                    result += name + ",";
                }

                result = result.TrimEnd(new char[] { ',' });
            }

            return result.IsNullOrEmpty() ? seasonEpisodes : result;
        }

        #endregion
    }
}
