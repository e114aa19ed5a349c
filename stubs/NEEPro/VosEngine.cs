// Stand-in for the engine's segmentation engine (COM) behind NEEPro.IVosEngine and IGPUChecker: it creates the inference object and reports it at once; no GPU is found here.
namespace NEEPro
{
    public class VosEngine : IVosEngine, IGPUChecker
    {
        private VosInfer infer;

        public void CreateVosInfer(TLVOSConfig config, IVosLoadEvent loadEvent)
        {
            infer = new VosInfer(config);
            if (loadEvent != null)
            {
                loadEvent.OnVosInferCreated(0);
            }
        }

        public IVosInfer GetVosInfer()
        {
            return infer;
        }

        public uint GPUCount
        {
            get { return 0; }
        }

        public void CheckGPUCapability()
        {
        }

        public int GetBestGPUIndex()
        {
            return -1;
        }

        public TLGPUCapability GetGPUCapability(uint index)
        {
            throw new System.ArgumentOutOfRangeException("index");
        }
    }
}
