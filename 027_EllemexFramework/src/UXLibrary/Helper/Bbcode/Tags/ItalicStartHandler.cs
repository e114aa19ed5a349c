/*
 * Recognizes the argument-free tags EMPHASIS, I, ITALIC and ITALICS, upper case only, and produces
 * an Italic span for the content.
 */
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class ItalicStartHandler : SimpleStartTagHandler
    {
        public ItalicStartHandler(BbcodeBuffer inputStream) : base(inputStream, "EMPHASIS", "I", "ITALIC", "ITALICS") { }

        protected override Inline CreateInline()
        {
            return new Italic();
        }
    }
}
