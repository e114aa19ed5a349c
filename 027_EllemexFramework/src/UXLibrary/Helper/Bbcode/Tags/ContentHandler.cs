/*
 * Base for the parsers of what stands between a start and an end tag; subclasses read from the
 * buffer shared with all other handlers and return the inlines they build.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal abstract class ContentHandler
    {
        protected BbcodeBuffer InputStream { get; private set;}

        protected ContentHandler (BbcodeBuffer inputStream)
        {
            InputStream = inputStream;
        }

        /// <summary>
        /// Creates enumeration of inlines.
        /// </summary>
        /// <returns>the mighty inner content str</returns>
        public abstract IEnumerable<Inline> ParseContent();
    }
}
