// Stand-in for NEE.TLAspectRatio of the maker's editing engine (COM interop): a timeline's aspect ratio.
namespace NEE
{
    public enum TLAspectRatio
    {
        TLAR_4_3,
        TLAR_16_9,
        TLAR_CUSTOM,
        cAspectRatio4to3 = TLAR_4_3,
        cAspectRatio16to9 = TLAR_16_9,
        TL_AR_4_x_3 = TLAR_4_3,
        TL_AR_16_x_9 = TLAR_16_9,
        TLAspectRatio_16_9 = TLAR_16_9,
        r_16_9 = TLAR_16_9,
    }
}
