/*
 * Content parser for tags that enclose nothing: it consumes no input and returns an empty
 * sequence.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    /// <summary>
    /// Contains no content in between. Tag without content like &lt;br&gt;
    /// </summary>
    internal class NoContentParser : ContentHandler
    {
        public NoContentParser(BbcodeBuffer inputStream) : base(inputStream)
        {
            // no action required
        }

        public override IEnumerable<Inline> ParseContent()
        {
            yield break;
        }
    }
}
