/*
 * Reads the LINK start tag, whose HREF argument is required and is opened on click by the base
 * class.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class HrefStartHandler : HttpLinkStartHandler
    {
        public HrefStartHandler (BbcodeBuffer inputStream) : base (inputStream, new[] {"LINK"}, "HREF") { }

        protected override string Href
        {
            get { return GetArg ("HREF", true); }
        }
    }
}
