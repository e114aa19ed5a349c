// Stand-in for NEE.NeTimelineTrack of the maker's editing engine (COM interop): the coclass interface of a track.
namespace NEE
{
    public interface NeTimelineTrack : INeTimelineTrack
    {
        bool IsMixable { get; set; }

        void RemoveAllSources();
    }
}
