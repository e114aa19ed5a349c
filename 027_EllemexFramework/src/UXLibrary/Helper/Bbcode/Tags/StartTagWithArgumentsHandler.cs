/*
 * Start handler for tags with name=value arguments; the allowed names are fixed at construction,
 * stored in upper case, and each starts unset.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal abstract class StartTagWithArgumentsHandler : StartTagHandler
    {
        /// <summary>
        /// A null value means the argument was declared but not given in the tag.
        /// </summary>
        private readonly Dictionary<string, string> arguments = new Dictionary<string, string>();

        protected StartTagWithArgumentsHandler(BbcodeBuffer inputStream, string[] tags, params string[] argnames)
            : base(inputStream, tags)
        {
            foreach (var argRaw in argnames)
            {
                var argName = argRaw.ToUpper(System.Globalization.CultureInfo.InvariantCulture);

                if (arguments.ContainsKey(argName))
                {
                    throw new BbcodeException("Argument already defined: " + argRaw);
                }

                arguments[argName] = null;
            }
        }

        /// <summary>
        /// Lookup ignores case; a name not declared in the constructor throws, and so does an
        /// obligatory one left unset.
        /// </summary>
        protected string GetArg(string argName, bool obligatory)
        {
            string key = argName.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            if (!arguments.ContainsKey(key))
            {
                throw new BbcodeException("Unknown key requested: " + argName);
            }
            string val = arguments[key];
            if (obligatory && val == null)
            {
                throw new BbcodeException("Obligatory key not set: " + argName);
            }
            return val;
        }

        protected override void ReadParameters()
        {
            // For "[CMD NAME=Open PARAMETER=42]" the buffer here starts at "NAME", so argbuf is
            // "NAME=Open PARAMETER=42".
            var argbuf = InputStream.SnapOffTillTagPostfix();

            var spaceChars = new[] { ' ', '\t', '\n', '\v', '\r' };
            var spaceEqualityChars = new[] { '=' };

            // Splitting on whitespace first means values cannot contain spaces, and quote
            // characters stay part of the value.
            string[] parts = argbuf.Split(spaceChars, StringSplitOptions.RemoveEmptyEntries);
            foreach (var rawPart in parts)
            {
                // Only the first '=' splits, so "HREF=a?b=c" gives HREF the value "a?b=c".
                int idx = rawPart.IndexOfAny(spaceEqualityChars);
                if (idx == -1)
                {
                    throw new BbcodeException("Cannot parse argument: " + rawPart);
                }
                var argName = rawPart.Remove(idx).Trim().ToUpper(System.Globalization.CultureInfo.InvariantCulture);

                if (!arguments.ContainsKey(argName))
                {
                    throw new BbcodeException("Unknown parameter name: " + argName);
                }
                var argValue = rawPart.Substring(idx + 1).Trim();

                // A repeated name overwrites the earlier value, so "HREF=a HREF=b" leaves "b".
                arguments[argName] = argValue;
            }
        }
    }
}
