/*
 * Passes a CommandStartHandler to HandlerWithMixedContent, with both reading the same buffer.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags {
    internal class CommandHandler : HandlerWithMixedContent {
        public CommandHandler(BbcodeBuffer inputStream) : base(inputStream, new CommandStartHandler(inputStream)) { }
    }
}
