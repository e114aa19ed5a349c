/*
 * Start handler for tags without arguments; ReadParameters does nothing, so for "[B x]"
 * SkipTagPostfix meets "x]" and throws.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    /// <summary>
    ///  Simple tags are tags without any additional parameters. e.g. tags
    /// </summary>
    internal abstract class SimpleStartTagHandler : StartTagHandler {
        protected SimpleStartTagHandler (BbcodeBuffer inputStream, params string[] tags) : base (inputStream, tags) {}

        protected override void ReadParameters() {}
    }
}
