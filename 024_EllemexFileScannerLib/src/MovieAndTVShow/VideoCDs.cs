/*
 * Reads a disc part number and a disc count from a file name with two regex patterns, keeping the
 * first match found for each.
 */
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Library.Extensions;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// Info for video CDs. 
    /// 1. CD part number;
    /// 2. CD count;
    /// </summary>
    public class VideoCDs
    {
        private string fileName;

        /// <summary>
        /// The first pattern reads cd1of2 as part 1 of 2 and cd-2 as part 2. The second reads 2cds
        /// as a count of 2; it has no cd group, so it can only fill CDCount.
        /// </summary>
        List<string> cdsPatterns = new List<string>()
            {
                "cd-?(?<cd>\\d+)(?:-?of-?(?<cd_count>\\d+))?",
                "(?<cd_count>\\d+)-?cds?",
            };

        public VideoCDs(string fileName)
        {
            this.fileName = fileName;
        }

        //1. video cd number
        public MovieProperty VideoCD { get; set; }

        public MovieProperty CDCount { get; set; }

        public void DetectCDs()
        {
            foreach (var pattern in cdsPatterns)
            {
                var matches = Regex.Matches(fileName, pattern, RegexOptions.IgnoreCase);
                if (matches != null && matches.Count > 0)
                {
                    foreach (Match match in matches)
                    {
                        // Patterns run in list order and matches run left to right. Once a
                        // property is set it is never replaced, not even on a second call. A named
                        // group that is absent yields an empty Value, which is skipped.
                        if (VideoCD == null)
                        {
                            var cdIndex = match.Groups["cd"].Value;
                            if (!cdIndex.IsNullOrEmpty())
                            {
                                VideoCD = new MovieProperty("CD");
                                VideoCD.ValueGroup = match.Groups["cd"];
                                VideoCD.Value = cdIndex;
                            }
                        }

                        if (CDCount == null)
                        {
                            var cdCount = match.Groups["cd_count"].Value;
                            if (!string.IsNullOrEmpty(cdCount))
                            {
                                CDCount = new MovieProperty("CDCount");
                                CDCount.ValueGroup = match.Groups["cd_count"];
                                CDCount.Value = cdCount;
                            }
                        }
                    }
                }

            }
        }
    }
}
