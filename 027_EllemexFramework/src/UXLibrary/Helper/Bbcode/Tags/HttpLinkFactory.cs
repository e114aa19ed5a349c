/*
 * Default-list factory that builds a new LINK handler on the given buffer for each call.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class HttpLinkFactory : ITagHandlerFactory
    {
        public ITagHandler Create(BbcodeBuffer inputStream)
        {
            return new HrefHandler(inputStream);
        }

    }
}
