/*
 * Default-list factory that builds a new COMMAND handler on the given buffer for each call.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class CommandFactory : ITagHandlerFactory
    {
        public ITagHandler Create(BbcodeBuffer inputStream)
        {
            return new CommandHandler(inputStream);
        }
    }
}
