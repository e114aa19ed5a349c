/*
 * Recognizes only the upper-case, argument-free UNDERLINE tag and produces an Underline span for
 * its content.
 */
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class UnderlineStartHandler : SimpleStartTagHandler
    {
        public UnderlineStartHandler(BbcodeBuffer inputStream) : base(inputStream, "UNDERLINE") { }

        protected override Inline CreateInline()
        {
            return new Underline();
        }
    }
}
