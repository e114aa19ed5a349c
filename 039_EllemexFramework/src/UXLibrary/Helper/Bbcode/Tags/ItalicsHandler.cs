/*
 * Passes an ItalicStartHandler to HandlerWithMixedContent, with both reading the same buffer.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags {
    internal class ItalicsHandler : HandlerWithMixedContent {
        public ItalicsHandler(BbcodeBuffer inputStream) : base(inputStream, new ItalicStartHandler(inputStream)) {
        }
    }
}
