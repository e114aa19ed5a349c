/*
 * Tag handler made of a start tag alone, for tags such as line breaks that have neither content
 * nor a closing tag.
 */
using System.Collections.Generic;
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class SimpleHandler : ITagHandler
    {
        protected StartTagHandler Handler { get; private set; }

        public SimpleHandler(StartTagHandler handler)
        {
            Handler = handler;
        }

        public bool CanHandle()
        {
            return Handler.CanHandle();
        }

        public Inline Handle()
        {
            string tag;
            return Handler.Handle (out tag);
        }

        /// <summary>
        /// Always false, so a stray "[/BR]" is not taken as a closing tag and, unless strict is
        /// set, stays as text.
        /// </summary>
        public bool IsClosing()
        {
            return false;
        }

        public virtual IEnumerable<string> ExclusiveTags()
        {
            return Handler.ExclusiveTags();
        }
    }
}
