// Stand-in for NEEPro.TLRect of the maker's NEEPro editing engine (COM interop): a rectangle in frame-relative units (0..1).
namespace NEEPro
{
    public struct TLRect
    {
        public double x;
        public double y;
        public double width;
        public double height;
    }
}
