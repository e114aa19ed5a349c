/*
 * Handler for UNDERLINE tags with mixed content, closed by "[/UNDERLINE]".
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class UnderlineHandler : HandlerWithMixedContent
    {
        public UnderlineHandler(BbcodeBuffer inputStream) : base(inputStream, new UnderlineStartHandler(inputStream))
        {

        }
    }
}
