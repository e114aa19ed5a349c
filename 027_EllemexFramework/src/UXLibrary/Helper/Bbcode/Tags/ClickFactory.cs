/*
 * Default-list factory that builds a new CLICK handler on the given buffer for each call.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class ClickFactory : ITagHandlerFactory
    {
        public ITagHandler Create(BbcodeBuffer inputStream)
        {
            return new ClickHandler(inputStream);
        }
    }
}
