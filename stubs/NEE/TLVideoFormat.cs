// Stand-in for NEE.TLVideoFormat of the maker's editing engine (COM interop): a timeline group's video format.
namespace NEE
{
    public struct TLVideoFormat
    {
        public int Width;
        public int Height;
        public TLAspectRatio AspectRatio;
        public int PreviewQuality;
        public long FrameDuration;
        public TLColorSpace Color;
    }
}
