using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Splits the single metadata string that holds an object's tag names (joined with ';').
    /// </summary>
    public static class TagNamesConvertBase
    {
        /// <summary>
        /// The characters that separate tag names; the first is the one used to join them.
        /// </summary>
        public static readonly char[] Splitters = new char[] { ';' };

        /// <summary>
        /// The tag names of the text, trimmed, without empty ones.
        /// </summary>
        public static IEnumerable<string> Split(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new List<string>();
            }
            return text.Split(Splitters, StringSplitOptions.RemoveEmptyEntries)
                       .Select(name => name.Trim())
                       .Where(name => name.Length > 0)
                       .ToList();
        }
    }
}
