// Stand-in for NEE.INeTimelineSource of the maker's editing engine (COM interop): one media source placed on a track: the file, its media range, its timeline range and the stream it takes.
namespace NEE
{
    public interface INeTimelineSource
    {
        string MediaName { get; set; }

        REFERENCE_TIME_SPAN MediaTime { get; set; }

        REFERENCE_TIME_SPAN TimelineTime { get; set; }

        int StreamIndex { get; set; }
    }
}
