using System.Windows;
using NEE;

namespace Elnolin.DataModel
{
    /// <summary>
    /// The picture format a timeline's video group is rendered in.
    /// </summary>
    public class TimelineVideoFormat
    {
        public TLAspectRatio AspectRatio { get; set; }

        public Size Resolution { get; set; }

        public FrameDuration FrameDuration { get; set; }
    }
}
