// Stand-in for NEEPro.IMotionTracker of the maker's editing engine (COM interop): the motion tracker behind a tracking effect.
namespace NEEPro
{
    public interface IMotionTracker
    {
        bool EnableTracking { get; set; }

        TLRect ROI { get; set; }

        TLRect LatestBox { get; }

        TLMotionTrackingParams Params { get; set; }

        IKeyframeList GetTrackedBox();

        bool IsSameTracker(IMotionTracker other);

        void Undo();

        void Redo();
    }
}
