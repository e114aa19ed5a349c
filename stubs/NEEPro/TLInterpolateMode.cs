// Stand-in for NEEPro.TLInterpolateMode of the maker's editing engine (COM interop): how values between two keyframes are found.
namespace NEEPro
{
    public enum TLInterpolateMode
    {
        TL_INTERPOLATE_MODE_LINEAR,
    }
}
