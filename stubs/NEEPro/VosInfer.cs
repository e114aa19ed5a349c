// Stand-in for the engine's segmentation inference object (COM) behind NEEPro.IVosInfer: it keeps the configuration it was made with.
namespace NEEPro
{
    public class VosInfer : IVosInfer
    {
        public VosInfer(TLVOSConfig config)
        {
            Config = config;
        }

        public TLVOSConfig Config { get; private set; }
    }
}
