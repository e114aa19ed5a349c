/*
 * Base for the part of a tag handler that recognizes and consumes closing tags. It keeps the tag
 * names and the shared buffer, and GenericHandler compares its ExclusiveTags with the start
 * handler's so that every opening name can be closed.
 */
using System.Collections.Generic;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal abstract class EndTagHandler
    {
        protected IEnumerable<string> Tags { get; private set; }
        protected BbcodeBuffer InputStream { get; private set; }

        /// <summary>
        /// The cast selects the IEnumerable overload; without it the call would bind to this same
        /// constructor.
        /// </summary>
        protected EndTagHandler (BbcodeBuffer inputStream, params string[] tags) : this (inputStream, (IEnumerable<string>) tags) {}

        protected EndTagHandler (BbcodeBuffer inputStream, IEnumerable<string> tags)
        {
            Tags = tags;
            InputStream = inputStream;
        }

        /// <summary>
        /// Gets the exclusive tags, no other handler can handle
        /// </summary>
        public virtual IEnumerable<string> ExclusiveTags()
        {
            return Tags;
        }

        /// <summary>
        /// Handles a closing tag, but don't use it. Because the closing tags should be given from the start tag and mixed content handler. Could be a good idea to fix that.
        /// </summary>
        /// <param name="tag"></param>
        public abstract void Handle (string tag);
        /// <summary>
        /// Determines whether the input stream starts with the closing tag.
        /// </summary>
        /// <returns></returns>
        public abstract bool IsClosing();
    }
}
