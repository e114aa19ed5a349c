/*
 * Consumes the closing tag for a fixed set of names and tells the content parser when one of them
 * is at the front.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    /// <summary>
    ///  Handles exactly the defined set of tags, which cannot have parameters. But if they are closed with '/' the trailing '/' must be ignored.
    /// </summary>
    internal class SimpleEndTagHandler : EndTagHandler
    {

        /// <summary>
        /// The cast picks the IEnumerable constructor instead of this one.
        /// </summary>
        public SimpleEndTagHandler(BbcodeBuffer inputStream, string[] tags)
            : this (inputStream, (IEnumerable<string>) tags)
        {}

        public SimpleEndTagHandler(BbcodeBuffer inputStream, IEnumerable<string> tags)
            : base(inputStream, tags)
        {}

        public override void Handle(string tag)
        {
            // The name must be one of this handler's, and the buffer must then hold exactly
            // "[/name]"; either failure throws.
            if (Tags.All (t => t != tag))
            {
                throw new BbcodeException("closing tag `" + tag + "' is not supported by end tag handler");
            }
            InputStream.SkipClosingTag(tag);
        }

        public override bool IsClosing()
        {
            return InputStream.StartsWithClosingTag(Tags);
        }
    }
}
