/*
 * Line break handler made of a start tag only: no content is parsed and no closing tag is
 * consumed.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags
{
    internal class LinebreakHandler : SimpleHandler
    {
        public LinebreakHandler(BbcodeBuffer inputStream) : base (new LinebreakStartHandler(inputStream)) {}
    }
}
