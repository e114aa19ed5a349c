/*
 * Classifies the source format of a video, such as disc, broadcast, web or camera release, from
 * its file name, using one table of alternative regex patterns per format name. DetectFormat
 * passes the table to PropertyDetectHelper.Detect and keeps whatever GetTheBestPropertyValue picks
 * from the candidates. Choosing between overlapping hits is therefore left to that helper.
 */
using System.Collections.Generic;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// Info for format format. 
    /// 1. Video format: BluRay, DVD etc;
    /// </summary>
    public class Format
    {
        private string fileName;

        /// <summary>
        /// Keys are the format names, and each list holds alternative patterns. The repeated
        /// bracket class allows at most one separator between the parts, so WEB-DL, WEB.DL and
        /// WEBDL all fit one pattern. DVD-?R(?:$|(?!E)) takes DVDR or DVD-R unless an E follows,
        /// and B[DR] takes BD or BR. Patterns overlap across keys: bare TS and WEB also occur
        /// inside longer tokens such as VIDEO_TS, HD.TS and WEBRip, which match other entries too.
        /// </summary>
        List<KeyValuePair<string, List<string>>> formatPatterns = new List<KeyValuePair<string, List<string>>>()
        {
             new KeyValuePair<string, List<string>>("VHS", new List<string>()
                {
                    "VHS",
                    "VHS[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip",
                }
            ),
            new KeyValuePair<string, List<string>>("Cam", new List<string>()
                {
                    "CAM",
                    "CAM[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip",
                    "HD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?CAM",
                }
            ),
            new KeyValuePair<string, List<string>>("Telesync", new List<string>()
                {
                    "TELESYNC",
                    "TS",
                    "HD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?TS"
                }
            ),
            new KeyValuePair<string, List<string>>("Workprint", new List<string>()
                {
                    "WORKPRINT",
                    "WP"
                }
            ),
            new KeyValuePair<string, List<string>>("Telecine", new List<string>()
                {
                    "TELECINE",
                    "TC"
                }
            ),
            new KeyValuePair<string, List<string>>("PPV", new List<string>()
                {
                    "PPV",
                    "PPV[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip"
                }
            ),

            new KeyValuePair<string, List<string>>("TV", new List<string>()
                {
                    "SD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?TV",
                    "SD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?TV[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip",
                    "Rip[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?SD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?TV",
                    "TV[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip",
                    "Rip[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?TV",
                }
            ),
            new KeyValuePair<string, List<string>>("DVB", new List<string>()
                {
                    "DVB[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip",
                    "DVB",
                    "PD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?TV"
                }
            ),
            new KeyValuePair<string, List<string>>("DVD", new List<string>()
                {
                    "DVD",
                    "DVD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip",
                    "VIDEO[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?TS",
                    "DVD-?R(?:$|(?!E))",
                    "DVD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?9",
                    "DVD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?5"
                }
            ),
            new KeyValuePair<string, List<string>>("HDTV", new List<string>()
                {
                    "HD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?TV",
                    "TV[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?RIP[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?HD",
                    "HD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?TV[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?RIP",
                    "HD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?RIP",
                }
            ),
            new KeyValuePair<string, List<string>>("VOD", new List<string>()
                {
                    "VOD",
                    "VOD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip",
                }
            ),
            new KeyValuePair<string, List<string>>("WEBRip", new List<string>()
                {
                    "WEB[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip",
                }
            ),
             new KeyValuePair<string, List<string>>("WEB-DL", new List<string>()
                {
                    "WEB[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?DL",
                    "WEB[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?HD",
                    "WEB",
                }
            ),
             new KeyValuePair<string, List<string>>("HD-DVD", new List<string>()
                {
                    "HD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?DVD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip",
                    "HD[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?DVD",
                }
            ),
            new KeyValuePair<string, List<string>>("BluRay", new List<string>()
                {
		            "Blu[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?ray(?:[\\.,_\\- \\(\\)\\[\\]\\{\\}!@#\\$%\\^&\\+]?Rip)?",
                    "B[DR]",
                    "B[DR]-?Rip",
                    "BD[59]",
                    "BD25",
                    "BD50",		
                }
            ),
        };

        /// <summary>
        /// The name is stored, not scanned; nothing is detected until DetectFormat is called.
        /// </summary>
        public Format(string fileName)
        {
            this.fileName = fileName;
        }

        /// <summary>
        /// Stays null until DetectFormat runs, and each call overwrites it.
        /// </summary>
        public MovieProperty VideoFormat
        {
            get;
            set;
        }

        public void DetectFormat()
        {
            // Works in two steps: collect every candidate for the Format property, then let
            // GetTheBestPropertyValue choose one, given the same name.
            IList<MovieProperty> formats = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.Detect(fileName, "Format", formatPatterns);
            var format = Ellemex.FileScannerLib.MovieAndTVShow.PropertyDetectHelper.GetTheBestPropertyValue(fileName, formats);
            this.VideoFormat = format;
        }
    }
}
