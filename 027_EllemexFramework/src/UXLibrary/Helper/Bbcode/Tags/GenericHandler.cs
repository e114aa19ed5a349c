/*
 * Combines a start, content and end handler into one tag handler. Handle consumes the start tag,
 * fills the resulting span with the parsed content and then consumes the closing tag with the same
 * name the start tag used. All three parts read one shared buffer, so their calls must run in this
 * order. The constructor rejects start and end handlers whose tag sets differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class GenericHandler : ITagHandler
    {
        protected StartTagHandler StartHandler { get; private set; }
        protected ContentHandler ContentHandler { get; private set; }
        protected EndTagHandler EndHandler { get; private set; }

        public GenericHandler (StartTagHandler startHandler, ContentHandler contentHandler, EndTagHandler endHandler)
        {
            StartHandler = startHandler;
            ContentHandler = contentHandler;
            EndHandler = endHandler;

            CalculateExclusiveTags();
        }

        // also check if start tag handler same like end tag handler
        // because start tag must be able to match with end tag handler
        // but start tag handler can handle more
        private void CalculateExclusiveTags()
        {
            exclusiveTags = StartHandler.ExclusiveTags();
            var endTags = EndHandler.ExclusiveTags();

            // Sorting both sides makes the check ignore order, while duplicates and case still
            // count.
            if (!exclusiveTags.OrderBy(tag => tag).SequenceEqual(endTags.OrderBy (tag => tag)))
                throw new BbcodeException("incompatible start and end handlers");
        }

        public bool CanHandle()
        {
            return StartHandler.CanHandle();
        }

        public Inline Handle()
        {
            string tag;
            var startInline = StartHandler.Handle (out tag);

            // Only spans can hold children; any other inline is returned without parsing content,
            // but the end handler still runs.
            var spanInline = startInline as Span;
            if (spanInline != null)
            {
                var inlines = ContentHandler.ParseContent();
                spanInline.Inlines.AddRange (inlines);
            }

            // Gets the name the start tag matched, so "[B]x[/BOLD]" fails: the content stops at
            // "[/BOLD]", yet "[/B]" is expected.
            EndHandler.Handle (tag);

            return startInline;
        }

        public bool IsClosing()
        {
            return EndHandler.IsClosing();
        }

        private IEnumerable<string> exclusiveTags;
        public IEnumerable<string> ExclusiveTags()
        {
            return exclusiveTags;
        }
    }
}
