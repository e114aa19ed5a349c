// Stand-in for NEEPro.IVosLoadEvent of the maker's editing engine (COM interop): the callback through which the engine reports that the segmentation engine or its inference object is ready.
namespace NEEPro
{
    public interface IVosLoadEvent
    {
        void OnLoadCompleted(int hr);

        void OnVosInferCreated(int hr);
    }
}
