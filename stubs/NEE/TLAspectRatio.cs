// Stand-in for NEE.TLAspectRatio of the maker's editing engine (COM interop): a timeline's aspect ratio.
namespace NEE
{
    public enum TLAspectRatio
    {
        TLAR_4_3,
        TLAR_16_9,
        TLAR_CUSTOM,
    }
}
