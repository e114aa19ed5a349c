// Stand-in for the engine's face tracker (COM) behind NEEPro.IFaceTracker. No frames are decoded here, so it finds no faces.
namespace NEEPro
{
    public class FaceTracker : IFaceTracker
    {
        public bool EnableTracking { get; set; }

        public TLFaceTrackingParams Params { get; set; }

        public int TrackletCount
        {
            get { return 0; }
        }

        public void ResetBoxListEnum(int tracklet)
        {
        }

        public TLRect2 EnumBoxList(int tracklet)
        {
            return new TLRect2();
        }
    }
}
