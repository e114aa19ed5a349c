// Stand-in for NEEPro.IGPUChecker of the maker's editing engine (COM interop): lists the adapters the segmentation engine can run on.
namespace NEEPro
{
    public interface IGPUChecker
    {
        uint GPUCount { get; }

        void CheckGPUCapability();

        int GetBestGPUIndex();

        TLGPUCapability GetGPUCapability(uint index);
    }
}
