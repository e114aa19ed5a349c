// Stand-in for NEEPro.TLPoint2D of the maker's NEEPro editing engine (COM interop): a point in frame-relative units (0..1).
namespace NEEPro
{
    public struct TLPoint2D
    {
        public double x;
        public double y;
    }
}
