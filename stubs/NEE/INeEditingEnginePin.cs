// Stand-in for NEE.INeEditingEnginePin of the maker's editing engine (COM interop): an output pin of the editing engine's source filter and the timeline group it plays.
namespace NEE
{
    public interface INeEditingEnginePin
    {
        INeTimelineGroup TimelineGroup { get; }

        void UpdateTimelineGroup(INeTimelineGroup group);
    }
}
