// Stand-in for NEEPro.VosTrackerMemUsage of the maker's editing engine (COM interop): the memory (MB) the segmentation cache uses on the GPU, in RAM and on disk.
namespace NEEPro
{
    public struct VosTrackerMemUsage
    {
        public uint gpu_usage;
        public uint cpu_usage;
        public uint disk_usage;
    }
}
