// Stand-in for NEE.INeTimeline of the maker's editing engine (COM interop): the interface of an editing timeline, with its length in 100 ns units.
namespace NEE
{
    public interface INeTimeline
    {
        long Duration { get; }

        void AddGroup(INeTimelineGroup group);
    }
}
