// Stand-in for NEE.TLColorSpace of the maker's editing engine (COM interop): a timeline's colour space.
namespace NEE
{
    public enum TLColorSpace
    {
        ColorSpace_YUY2,
        ColorSpace_24_RGB,
        ColorSpace_32_ARGB,
        TL_COLOR_UNKNOWN,
    }
}
