/*
 * Recognizes the argument-free tags B, BOLD and STRONG, upper case only, and produces a Bold span
 * that receives the tag's content.
 */
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class BoldStartHandler : SimpleStartTagHandler
    {
        public BoldStartHandler(BbcodeBuffer inputStream) : base(inputStream, "B", "BOLD", "STRONG") { }

        protected override Inline CreateInline()
        {
            return new Bold();
        }
    }
}
