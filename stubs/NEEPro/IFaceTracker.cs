// Stand-in for NEEPro.IFaceTracker of the maker's editing engine (COM interop): the face detector behind the face tracking effect.
namespace NEEPro
{
    public interface IFaceTracker
    {
        bool EnableTracking { get; set; }

        TLFaceTrackingParams Params { get; set; }

        int TrackletCount { get; }

        void ResetBoxListEnum(int tracklet);

        TLRect2 EnumBoxList(int tracklet);
    }
}
