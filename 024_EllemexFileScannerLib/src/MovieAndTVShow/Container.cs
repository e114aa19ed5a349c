/*
 * Finds a video container name in a file name by splitting the name into words on separator
 * characters and comparing each word, last word first, against a fixed list. It then finds that
 * word again with a regex, so the result also records where it sits in the name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Ellemex.Framework.MediaLibrary.Helper;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// Info for container. 
    /// 1. Video container: MP4, MKV, AVI, RMVB and so on;
    /// </summary>
    public class Container
    {
        private string fileName;

        #region info

        /// <summary>
        /// Each entry is compared with a whole word, ignoring case, so mp4 does not match the word
        /// mp4a.
        /// </summary>
        List<string> videoContainers = new List<string>()
        {
            "3g2",
            "3gp",
            "3gp2",
            "asf",
            "avi",
            "divx",
            "flv",
            "m4v",
            "mk2",
            "mka",
            "mkv",
            "mov",
            "mp4",
            "mp4a",
            "mpeg",
            "mpg",
            "ogg",
            "ogm",
            "ogv",
            "qt",
            "ra",
            "ram",
            "rm",
            "ts",
            "wav",
            "webm",
            "wma",
            "wmv",
            "iso",
            "vob",
        };

        #endregion

        public Container(string fileName)
        {
            this.fileName = fileName;
        }

        public MovieProperty VideoContainer
        {
            get;
            set;
        }
        public void DetectContainer()
        {
            // These split characters are the same set as the separator class in the pattern below,
            // which keeps the two searches in agreement.
            var words = fileName.Split(".,_- ()[]{}!@#$%^&+".ToArray());
            foreach (var word in words.Reverse())
            {
                foreach (var container in videoContainers)
                {
                    // The last word that matches any container wins, scanning words right to
                    // left, so the extension at the end of the name is preferred.
                    if (string.Compare(word, container, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        this.VideoContainer = new MovieProperty("Container");
                        this.VideoContainer.Value = container;

                        // Container names hold only letters and digits, so they go into the
                        // pattern without escaping. RightToLeft returns the last delimited
                        // occurrence, and group 2 holds the bare name. If this match failed,
                        // VideoContainer would keep a Value with no ValueGroup and the scan would
                        // go on.
                        string pattern = @"(^|[\.,_\- \(\)\[\]\{\}!@#\$%\^&\+])(" + container + @")([\.,_\- \(\)\[\]\{\}!@#\$%\^&\+]|$)";
                        var match = Regex.Match(fileName, pattern, RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
                        if (match.Success)
                        {
                            this.VideoContainer.ValueGroup = match.Groups[2];
                            return;
                        }
                    }

                }
            }

        }

    }
}
