// Stand-in for the engine's segmentation inference object (COM) behind NEEPro.IVosInfer: it keeps the configuration it was made with and its memory limits; no frame is segmented here, so its cache holds nothing.
namespace NEEPro
{
    public class VosInfer : IVosInfer
    {
        private TLVOSConfig config;

        public VosInfer(TLVOSConfig config)
        {
            this.config = config;
        }

        public TLVOSConfig Config
        {
            get { return config; }
        }

        public VosTrackerMemUsage GetMemUsage()
        {
            return new VosTrackerMemUsage();
        }

        public void ChangeMemoryLimit(uint gpuLim, uint cpuLim, uint diskLim)
        {
            config.gpuLim = gpuLim;
            config.cpuLim = cpuLim;
            config.diskLim = diskLim;
        }
    }
}
