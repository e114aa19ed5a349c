/*
 * Builds a GenericHandler from the given start handler, a MixedContentParser and a
 * SimpleEndTagHandler that share one buffer.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags {
    public abstract class HandlerWithMixedContent : GenericHandler {
        /// <summary>
        /// The end handler gets the start handler's ExclusiveTags. The parser's Init receives
        /// EndHandler.IsClosing only after the base constructor has stored both handlers.
        /// </summary>
        protected HandlerWithMixedContent(BbcodeBuffer inputStream, StartTagHandler startHandler) : base(startHandler,new MixedContentParser(inputStream),new SimpleEndTagHandler(inputStream,startHandler.ExclusiveTags()))
        {
            ((MixedContentParser)ContentHandler).Init(EndHandler.IsClosing);
        }
    }
}
