// Stand-in for NEEPro.IVosInfer of the maker's editing engine (COM interop): the segmentation inference object that VOS trackers run on.
namespace NEEPro
{
    public interface IVosInfer
    {
    }
}
