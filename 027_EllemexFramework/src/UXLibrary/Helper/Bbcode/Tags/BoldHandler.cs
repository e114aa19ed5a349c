/*
 * Bold tag handler with mixed content, ended by the closing form of the name used to open it.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class BoldHandler : HandlerWithMixedContent
    {
        public BoldHandler(BbcodeBuffer inputStream) : base(inputStream, new BoldStartHandler(inputStream)) {
        }
    }
}
