// Stand-in for NEE.INeMemoryControl of the maker's editing engine (COM interop): the engine's memory limits.
namespace NEE
{
    public interface INeMemoryControl
    {
        void SetRemainMemorySize(int megabytes, out int availableMegabytes);

        void AdjustThresholdByTimeLine(NeTimeline timeline);
    }
}
