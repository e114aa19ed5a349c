// Stand-in for NEEPro.ITimeline of the maker's NEEPro editing engine (COM interop): an editing timeline that a player plays.
namespace NEEPro
{
    public interface ITimeline
    {
        ITimelineVideoStream GetVideoStream();

        ITimelineAudioStream GetAudioStream();

        TLTimeSpan MarkRange { get; set; }
    }
}
