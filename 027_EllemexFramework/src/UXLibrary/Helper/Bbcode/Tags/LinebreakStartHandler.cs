/*
 * Recognizes LINEBREAK, BREAK and BR, in plain or self-closing form such as "[BR/]", and produces
 * a LineBreak inline.
 */
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class LinebreakStartHandler : SimpleStartTagHandler
    {
        public LinebreakStartHandler(BbcodeBuffer inputStream) : base(inputStream, "LINEBREAK", "BREAK", "BR") { }

        protected override Inline CreateInline()
        {
            return new LineBreak();
        }  
    }
}
