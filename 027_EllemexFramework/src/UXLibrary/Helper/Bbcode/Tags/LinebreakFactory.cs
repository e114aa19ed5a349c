/*
 * Default-list factory that builds a new line break handler on the given buffer for each call.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class LinebreakFactory : ITagHandlerFactory
    {
        public ITagHandler Create(BbcodeBuffer inputStream)
        {
            return new LinebreakHandler(inputStream);
        }
    }
}
