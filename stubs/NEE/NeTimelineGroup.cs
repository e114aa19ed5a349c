// Stand-in for NEE.NeTimelineGroup of the maker's editing engine (COM interop): the coclass interface of a timeline group: its tracks.
namespace NEE
{
    public interface NeTimelineGroup : INeTimelineGroup, INeTimelineComposition
    {
        void AppendAudioTrack(INeTimelineTrack track);

        void AppendVideoTrack(INeTimelineTrack track);
    }
}
