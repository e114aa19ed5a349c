/*
 * Builds a SimpleHandler from a LinebreakStartHandler alone, with no content parser or end-tag
 * handler.
 */
namespace Ellemex.Framework.UXLibrary.Helper.Bbcode.Tags {
    internal class LinebreakHandler : SimpleHandler {
        public LinebreakHandler(BbcodeBuffer inputStream) : base(new LinebreakStartHandler(inputStream)) {
        }
    }
}
