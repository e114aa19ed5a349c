// Stand-in for the engine's audio stream (COM) behind NEEPro.ITimelineAudioStream: its format and its composition.
namespace NEEPro
{
    public class TimelineAudioStream : ITimelineAudioStream
    {
        private readonly TimelineComposition composition = new TimelineComposition();

        public TimelineAudioStream(TLAudioFormat format)
        {
            Format = format;
        }

        public TLAudioFormat Format { get; private set; }

        public TLAudioFormat GetMediaType()
        {
            return Format;
        }

        public void SetMediaType(TLAudioFormat format)
        {
            Format = format;
        }

        public ITimelineComposition GetComposition()
        {
            return composition;
        }
    }
}
