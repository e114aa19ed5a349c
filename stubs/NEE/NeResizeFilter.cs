// Stand-in for NEE.NeResizeFilter of the maker's editing engine (a COM filter), which can't be had: the resize filter. It scales nothing here; it keeps its target and
// answers S_OK, or E_INVALIDARG for a size that is not positive.
namespace NEE
{
    public class NeResizeFilter : INeResize
    {
        private const int E_INVALIDARG = unchecked((int)0x80070057);
        private int width;
        private int height;

        public int SetTarget(int width, int height, int aspectX, int aspectY, NeResizeMethod method, NeFramePlacement placement)
        {
            if (width <= 0 || height <= 0)
                return E_INVALIDARG;
            this.width = width;
            this.height = height;
            return 0;
        }
    }
}
