/*
 * Handler for CLICK tags: a start tag with arguments, mixed content, then the matching closing
 * tag.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class ClickHandler : HandlerWithMixedContent
    {
        public ClickHandler(BbcodeBuffer inputStream) : base(inputStream, new ClickStartHandler(inputStream)) { }
    }
}
