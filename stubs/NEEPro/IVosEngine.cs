// Stand-in for NEEPro.IVosEngine of the maker's editing engine (COM interop): the shared segmentation engine that creates the inference object.
namespace NEEPro
{
    public interface IVosEngine
    {
        void CreateVosInfer(TLVOSConfig config, IVosLoadEvent loadEvent);

        IVosInfer GetVosInfer();
    }
}
