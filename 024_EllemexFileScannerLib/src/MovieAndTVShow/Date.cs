/*
 * Finds a release date in a file name. Several digit patterns collect candidate spans, and
 * PropertyDetectHelper.Validator filters them. Each span that holds a four-digit year from 1920 to
 * 2029 is turned into a dotted text. The span is then merged into a list where longer spans
 * replace the shorter ones they overlap at the start or at the year. A single surviving span
 * becomes ReleaseDate, while several surviving spans are exposed through MatchedDates and leave
 * ReleaseDate unset.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ellemex.Framework.MediaLibrary.Helper;
using System;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// Info for movie released date. 
    /// Movie release date is different with episode period date.
    /// 1. Release date: 1998, 20091130 etc;
    /// </summary>
    public class Date
    {
        private string fileName;

        #region info

        /// <summary>
        /// Every pattern runs over the whole name, so one digit run can give several candidates:
        /// eight digits give two four-digit hits, one six-digit hit and one eight-digit hit. The
        /// shorter patterns come first, so their spans usually enter the final list before longer
        /// spans replace them.
        /// </summary>
        List<string> datePatterns = new List<string>()
        {
            @"((\d{4}))",
            @"((\d{8}))",
            @"((\d{6}))",
            @"((\d{2})[-/ \.](\d{1,2})[-/ \.](\d{1,2}))",
            @"((\d{1,2})[-/ \.](\d{1,2})[-/ \.](\d{2}))",
            @"((\d{4})[-/ \.x](\d{1,2})[-/ \.](\d{1,2}))",
            @"((\d{1,2})[-/ \.](\d{1,2})[-/ \.x](\d{4}))",
        };

        #endregion

        public Date(string fileName)
        {
            this.fileName = fileName;
        }

        public MovieProperty ReleaseDate
        {
            get;
            set;
        }

        /// <summary>
        /// Set only when more than one span survives. Neither this nor ReleaseDate is ever cleared,
        /// so a second call keeps values from earlier calls.
        /// </summary>
        public IEnumerable<Group> MatchedDates
        {
            get;
            set;
        }

        public void DetectDate()
        {
            var dates = new List<MovieProperty>();
            foreach (var pattern in datePatterns)
            {
                var matches = Regex.Matches(fileName, pattern, RegexOptions.IgnoreCase);
                if (matches != null && matches.Count > 0)
                {
                    foreach (Match match in matches)
                    {
                        var item = new MovieProperty("ReleaseDate");
                        item.ValueGroup = match.Groups[0];
                        dates.Add(item);
                    }
                }
            }

            var dateGroups = new List<Group>();
            foreach (var item in dates)
            {
                if (PropertyDetectHelper.Validator(fileName, item.ValueGroup))
                {
                    dateGroups.Add(item.ValueGroup);
                }
            }

            var finalDates = new List<Group>();

            string text = String.Empty;
            string releaseText = String.Empty;
            foreach (var group in dateGroups)
            {
                // Each four-digit run inside the span is tried as a year. The upper bound is
                // exclusive, so 2030 is rejected.
                MatchCollection dayMatches = Regex.Matches(group.Value, @"\d{4}", RegexOptions.IgnoreCase);
                if (dayMatches != null && dayMatches.Count > 0)
                {
                    foreach (Match match in dayMatches)
                    {
                        long year;
                        if (long.TryParse(match.Groups[0].Value, out year) && 1920L <= year && year < 2030L)
                        {
                            Match day_match = match;
                            int index = day_match.Groups[0].Index;
                            int value = day_match.Groups[0].Length;

                            text = day_match.Groups[0].Value;
                            // A span longer than the year is handled by where the year sits. When
                            // the year is at the start, the digits after it give the other two
                            // parts; when it is at the end, the digits before it do; when it is in
                            // the middle, only the year is kept.
                            if (value != group.Value.Length)
                            {
                                if (index == 0)
                                {
                                    // Exactly two two-digit runs are required, so a single-digit
                                    // month or day leaves only the year. The numbers pass through
                                    // long, which drops leading zeros: a year followed by 0512
                                    // first tries year.5.12, then year.12.5. DateTime.TryParse
                                    // uses the current culture to decide between them. If neither
                                    // parses, text stays the bare year.
                                    var matchRestMatches = Regex.Matches(group.Value.Substring(value), @"\d{2}", RegexOptions.IgnoreCase);
                                    if (matchRestMatches != null && matchRestMatches.Count == 2)
                                    {
                                        var TryFirstTwoMatch = matchRestMatches[0];
                                        var TrySecondTwoMatch = matchRestMatches[1];
                                        var upperFirst = 0L;
                                        var upperSecond = 0L;
                                        DateTime result;
                                        if (long.TryParse(TryFirstTwoMatch.Groups[0].Value, out upperFirst) && long.TryParse(TrySecondTwoMatch.Groups[0].Value, out upperSecond))
                                        {
                                            if (DateTime.TryParse(text + "." + upperFirst + "." + upperSecond, out result))
                                            {
                                                text = text + "." + upperFirst + "." + upperSecond;
                                            }
                                            else if (DateTime.TryParse(text + "." + upperSecond + "." + upperFirst, out result))
                                            {
                                                text = text + "." + upperSecond + "." + upperFirst;
                                            }
                                        }
                                    }
                                }
                                else if ((index + value) == group.Value.Length)
                                {
                                    // With the year last, the order tried is reversed. For
                                    // 05-12-year, firstLower is 5 and secondLower is 12, so
                                    // year.12.5 is tried before year.5.12.
                                    var matchRestMatches = Regex.Matches(group.Value.Substring(0, index), @"\d{2}", RegexOptions.IgnoreCase);
                                    if (matchRestMatches != null && matchRestMatches.Count == 2)
                                    {
                                        var TryFirstTwoMatch = matchRestMatches[0];
                                        var TrySecondTwoMatch = matchRestMatches[1];
                                        var firstLower = 0L;
                                        var secondLower = 0L;
                                        DateTime result;
                                        if (long.TryParse(TryFirstTwoMatch.Groups[0].Value, out firstLower) && long.TryParse(TrySecondTwoMatch.Groups[0].Value, out secondLower))
                                        {
                                            if (DateTime.TryParse(text + "." + secondLower + "." + firstLower, out result))
                                            {
                                                text = text + "." + secondLower + "." + firstLower;
                                            }
                                            else if (DateTime.TryParse(text + "." + firstLower + "." + secondLower, out result))
                                            {
                                                text = text + "." + firstLower + "." + secondLower;
                                            }
                                        }
                                    }
                                }
                                else if ((index != 0 && (index + value) != group.Value.Length))
                                {
                                    text = day_match.Groups[0].Value;
                                }
                            }
                            // ifContainSame stops a span that is already kept from being added
                            // again, which also happens when one span holds two valid years.
                            // greater is a kept, shorter span that starts at the same index or at
                            // this span's last four characters. lesser is a kept, longer span that
                            // starts at this span, or whose last four characters start here.
                            bool ifContainSame = finalDates.Any(item => item.Index == group.Index && item.Length == group.Length);
                            Group greater = finalDates.FirstOrDefault(item => group.Length > item.Length && (item.Index == group.Index || item.Index == group.Index + group.Length - 4));
                            Group lesser = finalDates.FirstOrDefault(item => group.Length < item.Length && (item.Index == group.Index || group.Index == item.Index + item.Length - 4));

                            // check to see if this is a duplicate group
                            if (!ifContainSame)
                            {
                                // Only the first shorter overlap found is removed. When only a
                                // longer overlap exists, neither branch runs, the current span is
                                // dropped and releaseText keeps its earlier value.
                                if (greater != null)
                                {
                                    // we've got a smaller group, so remove it from list and add current item
                                    finalDates.Remove(greater);
                                    finalDates.Add(group);
                                    releaseText = text;
                                } // end if
                                else if (greater == null && lesser == null)
                                {
                                    // there are no concurrences, so it's safe to add the current segment
                                    finalDates.Add(group);
                                    releaseText = text;
                                } // end else
                            } // end if
                        }
                    }
                }
            }

            // With no surviving span, neither property is set.
            if (finalDates.Count == 1)
            {
                ReleaseDate = new MovieProperty("ReleaseDate");
                // releaseText holds the value built for the group most recently added to the list,
                // which is the surviving group when only one remains.
                ReleaseDate.Value = releaseText;
                ReleaseDate.ValueGroup = finalDates.ElementAt(0);
            }

            if (finalDates.Count > 1)
            {
                MatchedDates = finalDates;
            }
        }
    }
}
