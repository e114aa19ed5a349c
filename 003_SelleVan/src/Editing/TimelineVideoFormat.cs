using SelleVan.Common;

namespace SelleVan.Editing
{
    /// <summary>
    /// The picture format of a timeline as the project file stores it.
    /// </summary>
    public class TimelineVideoFormat
    {
        public AspectRatio AspectRatio;

        public int Width;

        public int Height;

        public TVFormat TVFormat;

        public System.Drawing.Size CustomAspectRatio;

        public double CustomFps;
    }
}
