/*
 * End handler for tags without a closing tag: it has no names, consumes nothing and never reports
 * a closing tag.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class NoEndTagHandler : EndTagHandler
    {
        public NoEndTagHandler(BbcodeBuffer inputStream) : base(inputStream) { }

        public override void Handle (string tag) { /* no action required */ }

        public override bool IsClosing()
        {
            return false;
        }
    }
}
