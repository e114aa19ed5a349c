// Stand-in for NEEPro.IVosInfer of the maker's editing engine (COM interop): the segmentation inference object that VOS trackers run on.
namespace NEEPro
{
    public interface IVosInfer
    {
        TLVOSConfig Config { get; }

        VosTrackerMemUsage GetMemUsage();

        void ChangeMemoryLimit(uint gpuLim, uint cpuLim, uint diskLim);
    }
}
