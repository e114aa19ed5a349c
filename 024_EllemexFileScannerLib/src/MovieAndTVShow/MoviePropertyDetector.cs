using Ellemex.Library.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// This class provides the methods to detect the properties
    /// </summary>
    public static class PropertyDetectHelper
    {
        /// <summary>
        /// Separator and SeparatorPattern hold the same characters, one plain and one escaped for a
        /// regex character class. Change both together.
        /// </summary>
        public const string Separator = ".,_- ()[]{}!@#$%^&+";
        public const string SeparatorPattern = @"\.,_\- \(\)\[\]\{\}!@#\$%\^&\+";

        /// <summary>
        /// Detects the specified property names.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="patterns">The patterns.</param>
        /// <returns></returns>
        public static IList<MovieProperty> Detect(string fileName, string propertyName, IEnumerable<KeyValuePair<string, List<string>>> patterns)
        {
            // Returns null for null patterns and an empty list when nothing matches. Matching
            // ignores case, and every match of every pattern is kept, overlaps included. Value is
            // the pair's key and ValueGroup is the whole match.
            if (patterns == null)
            {
                return null;
            }

            IList<MovieProperty> pos = new List<MovieProperty>();
            foreach (var pair in patterns)
            {
                foreach (string pattern in pair.Value)
                {
                    MatchCollection matches = Regex.Matches(fileName, pattern, RegexOptions.IgnoreCase);
                    if (matches != null && matches.Count > 0)
                    {
                        foreach (Match match in matches)
                        {
                            MovieProperty po = new MovieProperty(propertyName);
                            po.Value = pair.Key;
                            po.ValueGroup = match.Groups[0];
                            pos.Add(po);
                        }
                    }
                }
            }

            return pos;
        }

        /// <summary>
        /// Gets the best property value.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="moviePropertyValues">The movie property values.</param>
        /// <returns></returns>
        public static MovieProperty GetTheBestPropertyValue(string fileName, IList<MovieProperty> moviePropertyValues)
        {
            // Picks the longest match that passes Validator. On equal length the earlier candidate
            // wins, because the test is strictly greater. For example, 1920x1080p beats 1080p.
            // Returns null when no candidate passes.
            if (fileName.IsNullOrEmpty() || moviePropertyValues == null)
            {
                return null;
            }

            string tmp = string.Empty;
            MovieProperty property = null;
            foreach (var item in moviePropertyValues)
            {
                if (Validator(fileName, item.ValueGroup) && item.ValueGroup.Value.Length > tmp.Length)
                {
                    property = item;
                    tmp = item.ValueGroup.Value;
                    property.ValueGroup = item.ValueGroup;
                }
            }

            return property;
        }

        /// <summary>
        /// Validators the specified file name.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="propertyDetectedValue">The group.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", MessageId = "value")]
        public static bool Validator(string fileName, Group propertyDetectedValue)
        {
            // A match counts only as a whole token: the character before it and the one after it
            // must each be a separator or lie outside the name. For example, 1080p passes in
            // "Movie.1080p.mkv" but fails in "Movie1080p.mkv".
            if (fileName == null || propertyDetectedValue == null)
            {
                return false;
            }

            string value = propertyDetectedValue.Value;
            int index = propertyDetectedValue.Index;
            int length = propertyDetectedValue.Length;
            if (index > 0 && !PropertyDetectHelper.Separator.Contains(fileName.ElementAt(index - 1)))
            {
                // Check whether there has a separator on the left side of the value
                return false;
            }

            if (index + length < fileName.Length && !PropertyDetectHelper.Separator.Contains(fileName.ElementAt(index + length)))
            {
                // Check whether there has a separator on the right side of the value
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// This class represents the property of a movie
    /// </summary>
    public class MovieProperty
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MovieProperty" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public MovieProperty(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the value group.
        /// </summary>
        /// <value>
        /// The value group.
        /// </value>
        public Group ValueGroup { get; set; }
    }
}
