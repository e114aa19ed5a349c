// Stand-in for NEEPro.IMaskedEffect of the maker's editing engine (COM interop): an effect applied inside (or outside) a mask image or a VOS tracker's mask.
namespace NEEPro
{
    public interface IMaskedEffect
    {
        string MaskImage { get; set; }

        bool ApplyToBackground { get; set; }

        int GetTrackerID();

        void SetTracker(IVOSTracker tracker);
    }
}
