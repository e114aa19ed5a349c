/*
 * Parses the CLICK start tag with its required HREF argument and creates a hyperlink pointing to
 * that address.
 */
using System;
using System.Windows.Documents;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class ClickStartHandler : StartTagWithArgumentsHandler
    {
        public ClickStartHandler(BbcodeBuffer inputStream) : base(inputStream, new[] { "CLICK" }, "HREF") { }

        protected string Href
        {
            get
            {
                // Throws when the tag gave no HREF; new Uri then needs an absolute address and
                // throws on a relative one.
                return GetArg("HREF", true);
            }
        }

        protected override Inline CreateInline()
        {
            return new Hyperlink { NavigateUri = new Uri(Href) };
        }
    }
}
