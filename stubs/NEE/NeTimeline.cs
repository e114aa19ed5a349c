// Stand-in for NEE.NeTimeline of the maker's editing engine (COM interop): an editing timeline: its groups (0 video, 1 audio) and its length in 100 ns units.
namespace NEE
{
    public interface NeTimeline : INeTimeline
    {
        int GroupsCount { get; }

        INeTimelineGroup GetGroup(int index);
    }
}
