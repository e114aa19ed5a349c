/*
 * Handler for LINK tags: a start tag with HREF, mixed content, then the matching closing tag.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class HrefHandler : HandlerWithMixedContent
    {
        public HrefHandler(BbcodeBuffer inputStream) : base(inputStream, new HrefStartHandler(inputStream))
        {

        }
    }
}
