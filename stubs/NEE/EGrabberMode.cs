// Stand-in for NEE.EGrabberMode of the maker's editing engine (COM interop): which grabber callback the video renderer calls.
namespace NEE
{
    public enum EGrabberMode
    {
        EGrabberMode_SampleCB,
        EGrabberMode_BufferCB,
    }
}
