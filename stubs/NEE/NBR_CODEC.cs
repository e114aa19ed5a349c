// Stand-in for NEE.NBR_CODEC of the maker's editing engine (COM interop): the codec of background-rendered segments.
namespace NEE
{
    public enum NBR_CODEC
    {
        NBR_CODEC_DV,
        NBR_CODEC_MPEG2,
    }
}
