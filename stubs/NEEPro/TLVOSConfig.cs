// Stand-in for NEEPro.TLVOSConfig of the maker's NEEPro editing engine (COM interop): the settings the VOS segmentation engine loads with: where the model runs, its limits (MB) and cache.
namespace NEEPro
{
    public struct TLVOSConfig
    {
        public TLAIExecutionProvider ep;
        public TLAIPrecision precision;
        public ulong luid;
        public uint gpuLim;
        public uint cpuLim;
        public uint diskLim;
        public uint totalFrames;
        public string cacheFolder;
    }
}
