using System.Windows.Documents;
using System.Windows.Media;

namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    /// <summary>
    /// Builds a handler for COLOR tags, registered by the applications with
    /// TagHandlers.RegisterDefaultHandler. [COLOR=value]text[/COLOR] shows the text in that colour;
    /// the value is anything BrushConverter reads (a name or #rrggbb).
    /// </summary>
    internal class ColorHandlerFactory : ITagHandlerFactory
    {
        public ITagHandler Create(BbcodeBuffer inputStream)
        {
            return new ColorHandler(inputStream);
        }
    }

    internal class ColorHandler : HandlerWithMixedContent
    {
        public ColorHandler(BbcodeBuffer inputStream) : base(inputStream, new ColorStartHandler(inputStream))
        { }
    }

    internal class ColorStartHandler : StartTagHandler
    {
        private string color;

        public ColorStartHandler(BbcodeBuffer inputStream) : base(inputStream, "COLOR") { }

        protected override void ReadParameters()
        {
            color = InputStream.SnapOffTillTagPostfix().Trim().TrimStart('=').Trim();
        }

        protected override Inline CreateInline()
        {
            return new Span { Foreground = (Brush)new BrushConverter().ConvertFromInvariantString(color) };
        }
    }
}
