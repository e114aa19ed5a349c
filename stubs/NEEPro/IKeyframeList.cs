// Stand-in for NEEPro.IKeyframeList of the maker's editing engine (COM interop): the tracked boxes of a tracker, ordered by frame position.
namespace NEEPro
{
    public interface IKeyframeList
    {
        IKeyframe Head { get; }

        IKeyframe Tail { get; }

        bool IsEmpty();

        IKeyframe Add(double pos);

        IKeyframe Find(double pos);

        IKeyframeList RemoveSegment(double startPos, double endPos);

        void AddSegment(IKeyframeList segment);

        void Clear();

        void SetInterpolate(TLInterpolateMode mode);
    }
}
