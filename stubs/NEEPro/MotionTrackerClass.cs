// Stand-in for the engine's motion tracker (COM) behind NEEPro.IMotionTracker. Nothing is tracked here (no frames are decoded): the tracker keeps its region, settings and the boxes that the program adds.
namespace NEEPro
{
    public class MotionTrackerClass : IMotionTracker
    {
        private readonly KeyframeList trackedBox = new KeyframeList();

        public bool EnableTracking { get; set; }

        public TLRect ROI { get; set; }

        public TLMotionTrackingParams Params { get; set; }

        /// <summary>The box of the last keyframe, or the region while there is none.</summary>
        public TLRect LatestBox
        {
            get { return trackedBox.IsEmpty() ? ROI : trackedBox.Tail.Value.ToRect(); }
        }

        public IKeyframeList GetTrackedBox()
        {
            return trackedBox;
        }

        public bool IsSameTracker(IMotionTracker other)
        {
            return ReferenceEquals(this, other);
        }

        /// <summary>The engine's undo of a tracking run; no run happens here, so there is nothing to take back.</summary>
        public void Undo()
        {
        }

        public void Redo()
        {
        }
    }
}
