// Stand-in for the engine's video stream (COM) behind NEEPro.ITimelineVideoStream: its format and its composition; its duration is the longest of its tracks.
namespace NEEPro
{
    public class TimelineVideoStream : ITimelineVideoStream
    {
        private readonly TLVideoFormat format;
        private readonly TimelineComposition composition = new TimelineComposition();

        public TimelineVideoStream(TLVideoFormat format)
        {
            this.format = format;
        }

        public ITimelineComposition GetComposition()
        {
            return composition;
        }

        public ulong GetDuration()
        {
            return composition.Duration;
        }

        public TLVideoFormat GetMediaType()
        {
            return format;
        }
    }
}
