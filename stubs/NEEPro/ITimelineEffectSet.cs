// Stand-in for NEEPro.ITimelineEffectSet of the maker's editing engine (COM interop): the ordered effect tracks laid over a track; index 0 is the top.
namespace NEEPro
{
    public interface ITimelineEffectSet
    {
        uint TrackSize { get; }

        ITimelineEffectTrack GetEffectTrack(uint index);

        ITimelineEffectTrack GetBottom();

        ITimelineEffectTrack AddBelow(ITimelineEffectTrack track);

        void Remove(ITimelineEffectTrack track);

        void Clear();

        void ResumeInsert(ITimelineEffectTrack track, int index);

        void MoveBelow(ITimelineEffectTrack source, ITimelineEffectTrack target);

        void MoveUpper(ITimelineEffectTrack source, ITimelineEffectTrack target);

        void MoveTrackerBelow(ITimelineEffectTrack source, ITimelineEffectTrack target);

        void MoveTrackerUpper(ITimelineEffectTrack source, ITimelineEffectTrack target);
    }
}
