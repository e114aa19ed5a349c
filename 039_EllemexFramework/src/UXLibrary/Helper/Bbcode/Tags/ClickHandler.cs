/*
 * Passes a ClickStartHandler to HandlerWithMixedContent, with both reading the same buffer.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags {
    internal class ClickHandler : HandlerWithMixedContent {
        public ClickHandler(BbcodeBuffer inputStream) : base(inputStream, new ClickStartHandler(inputStream)) {
        }
    }
}
