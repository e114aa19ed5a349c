/*
 * Turns a BBCode string into WPF inlines: the static Parse wraps the string in a buffer and hands
 * it to a top-level mixed content parser that uses the default tag handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode
{
    /// <summary>
    ///   Übersetzt einen BBCode-String in WPF Inlines
    /// </summary>
    public class BbcodeParser
    {
        private BbcodeParser(string input)
        {
            inputStream = new BbcodeBuffer (input);
        }

        readonly BbcodeBuffer inputStream;

        private IEnumerable <Inline> Parse ()
        {
            var handler = new MixedContentParser(inputStream);

            return handler.ParseContent();
        }

        /// <summary>
        ///   Statische Einstiegsmethode.
        /// </summary>
        /// <param name="input">der BBCode String</param>
        public static IEnumerable<Inline> Parse (string input)
        {
            var parser = new BbcodeParser(input);
            
            // The inlines are produced lazily as the result is enumerated, consuming the buffer;
            // after one full enumeration a second one yields nothing, since the buffer is then
            // empty.
            return parser.Parse();
        }
    }
}
