// Stand-in for NEE.INeTimelineTrack of the maker's editing engine (COM interop): a track: its sources in time order.
namespace NEE
{
    public interface INeTimelineTrack
    {
        int SourcesCount { get; }

        void AddSource(INeTimelineSource source);

        NeTimelineSource GetSource(int index);
    }
}
