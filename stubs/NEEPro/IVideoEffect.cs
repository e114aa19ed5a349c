// Stand-in for NEEPro.IVideoEffect of the maker's editing engine (COM interop): a video effect that can follow a motion tracker inside a region of interest.
namespace NEEPro
{
    public interface IVideoEffect
    {
        IMotionTracker GetTracker();

        void SetTracker(IMotionTracker tracker);

        void SetSourceSize(uint width, uint height);

        IROISelector GetROISelector();

        TLRect GetEffectScope();
    }
}
