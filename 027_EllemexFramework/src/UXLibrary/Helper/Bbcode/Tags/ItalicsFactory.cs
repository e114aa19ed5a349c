/*
 * Default-list factory that builds a new italic handler on the given buffer for each call.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class ItalicsFactory : ITagHandlerFactory
    {
        public ITagHandler Create(BbcodeBuffer inputStream)
        {
            return new ItalicsHandler(inputStream);
        }
    }
}
