using System;
using System.Collections.Generic;
using Ellemex.Framework.SmmBasics;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Converts between a single metadata string and a tag name enumeration.
    /// </summary>
    internal class TagNamesConvert : IMetadataValueConverter
    {
        /// <summary>
        /// Names are joined with ";" and are not escaped, so a name that contains ";" will split
        /// into two names.
        /// </summary>
        public static string Join(IEnumerable<string> tagNames)
        {
            return String.Join(";", tagNames);
        }

        public static string Join(IEnumerable<Tag> tags)
        {
            // Throws on a null tag, because TagName is read from each element.
            return Join(System.Linq.Enumerable.Select(tags, tag => tag.TagName));
        }

        /// <summary>
        /// Converts from metadata string into enumeration of tag names 
        /// </summary>
        public object Convert(object value)
        {
            var text = value as string;
            IEnumerable<string> ret;
            // Null, empty or non-string input gives an empty list, never null.
            if (!String.IsNullOrEmpty(text))
                ret = TagNamesConvertBase.Split(text);
            else
                ret = new List<string>();
            return ret;
        }
    }
}
