// Stand-in for NEE.INeTimelineComposition of the maker's editing engine (COM interop): a composition of tracks inside a group.
namespace NEE
{
    public interface INeTimelineComposition
    {
        int VTracksCount { get; }

        object GetVTrack(int index);
    }
}
