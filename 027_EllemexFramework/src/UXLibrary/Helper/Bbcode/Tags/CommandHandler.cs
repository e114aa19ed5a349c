/*
 * Handler for COMMAND or CMD tags with mixed content and a matching closing tag.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class CommandHandler : HandlerWithMixedContent
    {
        public CommandHandler(BbcodeBuffer inputStream) : base(inputStream, new CommandStartHandler(inputStream)){}
    }
}
