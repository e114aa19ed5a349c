// Stand-in for NEEPro.ITimelineVideoStream of the maker's editing engine (COM interop): the video stream of a timeline, which holds its video tracks.
namespace NEEPro
{
    public interface ITimelineVideoStream
    {
        ITimelineComposition GetComposition();

        ulong GetDuration();

        TLVideoFormat GetMediaType();
    }
}
