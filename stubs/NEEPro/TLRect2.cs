// Stand-in for NEEPro.TLRect2 of the maker's editing engine (COM interop): a box in pixels at a frame position (a detected face).
namespace NEEPro
{
    public struct TLRect2
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public double Pos;
    }
}
