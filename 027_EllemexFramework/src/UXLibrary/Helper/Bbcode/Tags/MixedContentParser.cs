/*
 * Parses a run of plain text and tags into inlines, both at the top level and inside every span
 * tag. It alternates between collecting text up to a tag that a handler recognizes and letting
 * that handler consume the tag with its content, which uses another instance of this class.
 * Parsing stops when the shared buffer is empty or the end-of-content predicate sees the enclosing
 * closing tag, which is left for the end handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    /// <summary>
    /// Handles content, which contains plain text and other tags. Used for block contents. E.g. HTML's body tag.
    /// </summary>
    internal class MixedContentParser : ContentHandler
    {
        /// <summary>
        /// Null means a fresh default handler set is built on every pass of ParseContent.
        /// </summary>
        private readonly TagHandlers handlers;

        /// <summary>
        /// Defaults to always false, so the top level runs to the end of the buffer.
        /// </summary>
        private Func<bool> EndOfContent;

        /// <summary>
        /// When true, a tag that no handler recognizes raises an error instead of being kept as
        /// text.
        /// </summary>
        public bool strict { get; set; } 

        public MixedContentParser(BbcodeBuffer inputStream, TagHandlers handlers, Func<bool> EndOfContent)
            : base(inputStream)
        {
            strict = false;
            this.handlers = handlers;
            this.EndOfContent = EndOfContent ?? (() => false);
        }

        public MixedContentParser(BbcodeBuffer inputStream, TagHandlers handlers) : this(inputStream, handlers, null) { }

        public MixedContentParser(BbcodeBuffer inputStream) : this(inputStream, null) {}

        /// <summary>
        /// Lets the predicate be set after construction, when it depends on an end handler created
        /// after this parser.
        /// </summary>
        public void Init(Func<bool> endOfContent)
        {
            EndOfContent = endOfContent ?? (() => false);
        }

        private bool EndOfStream()
        {
            return InputStream.Eos() || EndOfContent();
        }

        /// <summary>
        /// Gets content up to the next start axis tag, which handler can be found. Throws an exception if a closing tag is recognized, or an unknown tag if the flag strict is set.
        /// Otherwise handles other start tags as plain text.
        /// </summary>
        private string SnapOffText(TagHandlers taghandlers, out ITagHandler nextHandler)
        {
            nextHandler = null;
            var textBuild = new StringBuilder();
            while (true)
            {
                textBuild.Append(InputStream.SnapOffTillTagStart());

                if (EndOfStream()) break;

                // With no handler found, the tag is copied as text and the loop goes on, so "a [x]
                // b" with no handler for x becomes the single text "a [x] b".
                nextHandler = taghandlers.FindHandler();
                if (nextHandler != null) break;
                
                // Tested before the raw tag is cut off, because afterwards the buffer no longer
                // starts with it; a stray "[/B]" throws even when strict is off.
                bool isClosingTag = taghandlers.IsClosingTag();
                string rawBbcode = InputStream.SnapOffTagTextRaw();

                if (isClosingTag)
                    throw new BbcodeException("Unexpected closing tag: " + rawBbcode);
                if (strict)
                    throw new BbcodeException("Unrecognized tag: " + rawBbcode);

                textBuild.Append(rawBbcode);
            }
            return textBuild.ToString();
        }

        public override IEnumerable<Inline> ParseContent()
        {
            while (!EndOfStream())
            {
                ITagHandler handler;
                string outputText = SnapOffText (handlers ?? TagHandlers.GetDefaultHandlers (this.InputStream), out handler);

                // Empty text between two adjacent tags produces no Run.
                if (outputText != "")
                    yield return new Run(outputText);
                
                if (handler != null)
                {
                    yield return handler.Handle();
                }
                handler = null;
            }
        }
    }
}
