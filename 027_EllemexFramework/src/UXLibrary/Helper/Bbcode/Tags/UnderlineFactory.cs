/*
 * Default-list factory that builds a new underline handler on the given buffer for each call.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class UnderlineFactory : ITagHandlerFactory
    {
        public ITagHandler Create(BbcodeBuffer inputStream)
        {
            return new UnderlineHandler(inputStream);
        }
    }
}
