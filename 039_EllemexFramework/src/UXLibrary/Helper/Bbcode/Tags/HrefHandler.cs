/*
 * Passes an HrefStartHandler to HandlerWithMixedContent, with both reading the same buffer.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class HrefHandler : HandlerWithMixedContent {
        public HrefHandler(BbcodeBuffer inputStream) : base(inputStream, new HrefStartHandler(inputStream)) { }
    }
}
