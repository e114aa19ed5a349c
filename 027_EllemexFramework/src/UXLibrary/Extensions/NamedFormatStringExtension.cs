using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Ellemex.Framework.Toolkit;

namespace Ellemex.Framework.UXLibrary.Extensions
{
    /// <summary>
    /// Extends String object in order to support Named Format.
    /// </summary>
    public static class NamedFormatStringExtension
    {
        #region Constants
        // chars that set semantic of bbcode
        private const Char groupStartSequence = '[';
        /// <summary>
        /// These lengths are used to step past the brackets. For "Hi [name]!", '[' is at 3 and ']'
        /// at 8, so scanning resumes at 9 and the key is 8-3-1 = 4 chars, "name".
        /// </summary>
        private const Int32 groupStartSequenceLength = 1;
        private const Char groupEndSequence = ']';
        private const Int32 groupEndSequenceLength = 1;

        #endregion Constants

        // on invalid input
        // 1. throws in strict mode
        // 2. returns null otherwise
        private static String NamedFormat(String format,
                                     IStringLookup lookup,
                                     Boolean strict,
                                     Boolean allowForeignTags)
        {
            // throws ArgumentNullException if format is null in strict mode
            if (format == null)
            {
                // Strict callers get an exception; the Try variants get null.
                if (strict)
                {
                    throw new ArgumentNullException("format");
                }
                return null;
            }

            StringBuilder sb = new StringBuilder();
            Int32 itemCounter = 0;
            Int32 beginIndex = 0;
            while (beginIndex < format.Length)
            {
                // Text with no '[' at all is copied through unchanged by the tail copy after the
                // loop.
                Int32 startSeqOffset = format.IndexOf(groupStartSequence, beginIndex);
                if (startSeqOffset < 0)
                {
                    break;  // no open brackets
                }

                // The search for ']' starts at the '[' just found, so brackets do not nest.
                // "[a[b]" yields the key "a[b", and a stray ']' before any '[' is copied as plain
                // text.
                Int32 endSeqOffset = format.IndexOf(groupEndSequence, startSeqOffset);
                if (endSeqOffset < 0)
                {
                    // start without end
                    string message = string.Format(CultureInfo.InvariantCulture,
                        "Format item #{0} not closed",
                        itemCounter);
                    // Logged in strict and non-strict mode alike, before the caller sees either
                    // the exception or null.
                    Logger.Warn(message);

                    if (strict)
                    {
                        throw new FormatException(message);
                    }
                    return null;
                }

                // copy chars between tags
                sb.Append(format.Substring(beginIndex, startSeqOffset - beginIndex));
                // offset past the tag
                beginIndex = endSeqOffset + groupEndSequenceLength;
                // key inside

                String key = format.Substring(startSeqOffset + groupStartSequenceLength,
                                    endSeqOffset - startSeqOffset - 1);

                String value;
                // A key that is found but maps to null counts as missing. For ReflectionLookup,
                // this includes a property whose value is null.
                if (!lookup.TryLookup(key, out value) || value == null)
                {
                    if (allowForeignTags)
                    {
                        // Unknown tags are written back with the brackets restored, so they can be
                        // resolved later, for example by the bbcode parser.
                        value = '[' + key + ']';
                    }
                    else
                    {
                        if (strict)
                        {
                            throw new FormatException(string.Format(CultureInfo.InvariantCulture,
                            "Replacement not supplied for format item #{0}",
                            itemCounter));
                        }
                        return null;
                    }
                }

                sb.Append(value);
                // Counts only the tags replaced so far, so "#n" in the messages is the zero-based
                // position of the failing tag.
                itemCounter++;
            }

            // copy until the end
            if (beginIndex < format.Length)
            {
                sb.Append(format.Substring(beginIndex));
            }

            return sb.ToString();
        }

        #region Public

        /// <summary>
        /// Substitutes values for parameters contained in a format string using parameter's properties.
        /// </summary>
        /// <param name="format">String that defines text to substitute parameter's values.</param>
        /// <param name="source">Source of properties.</param>
        /// <returns>A text formatted using parameter's values.</returns>
        public static String NamedFormat(this String format, Object source)
        {
            // Keys are matched to public property names, case-sensitively. A null source only
            // fails once the first tag is looked up, so a format with no tags still works.
            return NamedFormat(format, new ReflectionLookup(source),
                    strict: true, allowForeignTags: false);
        }

        /// <summary>
        /// Substitutes values for parameters contained in a format string.
        /// Throws exception on invalid input and mismatching arguments.
        /// </summary>
        /// <param name="format">String that defines text to substitute parameter's values.</param>
        /// <param name="dict">Dictionary object for storing key/value pairs.</param>
        /// <returns>A text formatted using parameter's values.</returns>
        public static String NamedFormat(this String format, Dictionary<String,String> dict)
        {
            // A null dictionary throws only when the first tag is looked up.
            return NamedFormat(format, new StringDictionaryLookup(dict),
                    strict: true, allowForeignTags: false);
        }

        /// <summary>
        /// Substitutes values for parameters contained in a format string.
        /// Throws exception on invalid input and mismatching arguments.
        /// </summary>
        /// <param name="format">String that defines text to substitute parameter's values.</param>
        /// <param name="args">A variable number of String objects and its values.</param>
        /// <returns>A text formatted using parameter's values.</returns>
        public static String NamedFormat(this String format, params String[] args)
        {
            // throw ArgumentNullException if 'args' is null
            if (args == null)
            {
                throw new ArgumentNullException("args");
            }

            // throw ArgumentException if arguments number is odd
            if (args.Length % 2 == 1)
            {
                throw new ArgumentException("Number of format arguments must be even");
            }

            // Arguments alternate key, value: ("a","1","b","2") gives a→1 and b→2. A repeated or
            // null key makes Add throw.
            Dictionary<string, string> dict = new Dictionary<string, string>(args.Length / 2);
            for (int i = 0; i < args.Length / 2; i++)
            {
                dict.Add(args[2 * i], args[2 * i + 1]);
            }

            return NamedFormat(format, new StringDictionaryLookup(dict),
                    strict: true, allowForeignTags: false);
        }

        /// <summary>
        /// Substitutes values for parameters contained in a format string.
        /// Throws exception on invalid input and mismatching arguments.
        /// </summary>
        /// <param name="format">String that defines text to substitute parameter's values.</param>
        /// <param name="entries">A variable number of KeyValue objects (String, String).</param>
        /// <returns>A text formatted using parameter's values.</returns>
        public static String NamedFormat(this String format, params KeyValuePair<String,String>[] entries)
        {
            // A null array is treated as empty. Repeated keys make Add throw.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            if (entries != null)
            {
                foreach (var e in entries)
                {
                    dict.Add(e.Key, e.Value);
                }
            }

            return NamedFormat(format, new StringDictionaryLookup(dict),
                    strict: true, allowForeignTags: false);
        }

        /// <summary>
        /// Tries to substitute values for parameters contained in a format string.
        /// Keeps unmatched bbcodes as is.
        /// </summary>
        /// <param name="format">String that defines text to substitute parameter's values.</param>
        /// <param name="dict">Dictionary object for storing key/value pairs.</param>
        /// <returns>A text formatted using parameter's values, or null in case of invalid input.</returns>
        public static String TryNamedFormat(this String format, Dictionary<String, String> dict)
        {
            // Unknown tags are kept, so null comes back only for a null format or a '[' with no
            // closing ']'.
            return NamedFormat(format, new StringDictionaryLookup(dict),
                        strict: false, allowForeignTags: true);
        }

        /// <summary>
        /// Tries to substitute values for parameters contained in a format string.
        /// Could keep unmatched bbcodes as is (if allowForeignTags == true).
        /// </summary>
        /// <param name="format">String that defines text to substitute parameter's values.</param>
        /// <param name="dict">Dictionary object for storing key/value pairs.</param>
        /// <param name="allowForeignTags">Flag indicating if format is allowed to return bbcodes that are not specified in argument.</param>
        /// <returns>A text formatted using parameter's values, or null in case of invalid input or not found bbcodes if allowForeignTags is false.</returns>
        public static String TryNamedFormat(this String format, Dictionary<String, String> dict, bool allowForeignTags)
        {
            // With allowForeignTags false, an unknown tag makes the result null instead of
            // throwing.
            return NamedFormat(format, new StringDictionaryLookup(dict),
                        strict: false, allowForeignTags: allowForeignTags);
        }
        #endregion Public


        #region Private implementation

        private interface IStringLookup
        {
            Boolean TryLookup(String key, out String value);
        }

        private class StringDictionaryLookup : IStringLookup
        {
            private readonly Dictionary<String, String> dict;
            public StringDictionaryLookup(Dictionary<String, String> dict)
            {
                this.dict = dict;
            }
            public Boolean TryLookup(String key, out String value)
            {
                return dict.TryGetValue(key, out value);
            }
        }

        private class ReflectionLookup : IStringLookup
        {
            private readonly Object obj;
            public ReflectionLookup(Object obj)
            {
                this.obj = obj;
            }
            public Boolean TryLookup(String key, out String value)
            {
                PropertyInfo propertyInfo = obj.GetType().GetProperty(key);
                Boolean found = propertyInfo != null;
                Object propertyValue = found ? propertyInfo.GetValue(obj, null) : null;
                // When found is false the value is ignored by the caller. A found property holding
                // null yields null, which the caller treats as missing.
                value = found ? (propertyValue != null ? propertyValue.ToString() : null) : String.Empty;
                return found;
            }
        }
        #endregion Private implementation
    }
}
