// Stand-in for NEE.NeVideoRenderClass of the maker's editing engine (a COM filter), which can't be had: the video renderer. It renders nothing here; it keeps the callback it
// is given and the mode to call it in.
namespace NEE
{
    public class NeVideoRenderClass : INeVideoRender
    {
        private INeSampleGrabberCB callback;
        private EGrabberMode mode;

        public void SetGrabberCallback(INeSampleGrabberCB callback, EGrabberMode mode)
        {
            this.callback = callback;
            this.mode = mode;
        }
    }
}
