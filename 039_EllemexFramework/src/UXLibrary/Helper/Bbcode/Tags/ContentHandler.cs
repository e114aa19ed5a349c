/*
 * Abstract base for parsers that read a BbcodeBuffer and return a sequence of WPF Inline elements.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags {
    public abstract class ContentHandler {
        /// <summary>
        /// Only the constructor sets this, so subclasses can read it but not replace it.
        /// </summary>
        protected BbcodeBuffer InputStream { get; private set; }
        protected ContentHandler(BbcodeBuffer inputStream) {
            InputStream = inputStream;
        }

        public abstract IEnumerable<Inline> ParseContent();
    }
}
