/*
 * Passes a BoldStartHandler to HandlerWithMixedContent, with both reading the same buffer.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags {
    internal class BoldHandler : HandlerWithMixedContent {
        public BoldHandler(BbcodeBuffer inputStream) : base(inputStream, new BoldStartHandler(inputStream)) { }
    }
}
