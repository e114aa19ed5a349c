// Stand-in for NEE.TLGroupType of the maker's editing engine (COM interop): the kind of a timeline group.
namespace NEE
{
    public enum TLGroupType
    {
        TLGT_VIDEO,
        TLGT_AUDIO,
        VIDEO = TLGT_VIDEO,
        AUDIO = TLGT_AUDIO,
    }
}
