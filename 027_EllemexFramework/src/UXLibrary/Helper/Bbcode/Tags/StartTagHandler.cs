/*
 * Base for the part of a tag handler that recognizes and consumes an opening tag and creates its
 * inline.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal abstract class StartTagHandler
    {
        protected ICollection <string> Tags { get; private set; }
        protected BbcodeBuffer InputStream { get; private set; }

        protected StartTagHandler (BbcodeBuffer inputStream, params string[] tags)
        {
            Tags = tags;
            InputStream = inputStream;
        }

        public bool CanHandle()
        {
            return InputStream.StartsWithTag(Tags);
        }

        /// <summary>
        /// The name is consumed first, then the arguments, then the postfix, and only then is the
        /// inline built, since CreateInline may read the arguments just parsed; the returned name
        /// is needed to find the closing tag.
        /// </summary>
        public Inline Handle (out string tag)
        {
            tag = InputStream.SkipTagName (Tags);
            ReadParameters();
            InputStream.SkipTagPostfix();

            return CreateInline();
        }

        public virtual IEnumerable<string> ExclusiveTags()
        {
            return Tags;
        }

        /// <summary>
        /// Parses parameter at the start tag.
        /// </summary>
        protected abstract void ReadParameters();

        protected abstract Inline CreateInline();
    }
}
