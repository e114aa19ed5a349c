// Stand-in for NEE.INeVideoRender of the maker's editing engine (COM interop): the engine's video renderer, which hands rendered frames to the program's callback.
namespace NEE
{
    public interface INeVideoRender
    {
        void SetGrabberCallback(INeSampleGrabberCB callback, EGrabberMode mode);
    }
}
