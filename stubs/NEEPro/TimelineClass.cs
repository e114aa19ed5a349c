// Stand-in for the engine's timeline object (COM) behind NEEPro.ITimeline: the video and audio streams of a timeline in its format, and the marked range.
namespace NEEPro
{
    public class TimelineClass : ITimeline
    {
        private readonly TimelineVideoStream videoStream;
        private readonly TimelineAudioStream audioStream;

        public TimelineClass(TLFormat format)
        {
            videoStream = new TimelineVideoStream(format.videoFmt);
            audioStream = new TimelineAudioStream(format.audioFmt);
        }

        public TLTimeSpan MarkRange { get; set; }

        public TLFormat Format
        {
            get { return new TLFormat { videoFmt = videoStream.GetMediaType(), audioFmt = audioStream.Format }; }
        }

        public ITimelineVideoStream GetVideoStream()
        {
            return videoStream;
        }

        public ITimelineAudioStream GetAudioStream()
        {
            return audioStream;
        }
    }
}
