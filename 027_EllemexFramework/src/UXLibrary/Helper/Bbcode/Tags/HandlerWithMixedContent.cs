/*
 * Generic handler with mixed content; the content parser is told to stop as soon as the end
 * handler sees one of the start handler's closing tags.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal abstract class HandlerWithMixedContent : GenericHandler
    {
        protected HandlerWithMixedContent(BbcodeBuffer inputStream, StartTagHandler startHandler)
            : base(startHandler, new MixedContentParser(inputStream), new SimpleEndTagHandler(inputStream, startHandler.ExclusiveTags()))
        {
            ((MixedContentParser)ContentHandler).Init(EndHandler.IsClosing);
        }
    }
}
