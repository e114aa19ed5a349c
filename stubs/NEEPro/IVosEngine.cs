// Stand-in for NEEPro.IVosEngine of the maker's editing engine (COM interop): the shared segmentation engine that creates the inference object (and checks the GPUs).
namespace NEEPro
{
    public interface IVosEngine : IGPUChecker
    {
        void CreateVosInfer(TLVOSConfig config, IVosLoadEvent loadEvent);

        IVosInfer GetVosInfer();
    }
}
