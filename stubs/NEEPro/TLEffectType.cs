// Stand-in for NEEPro.TLEffectType of the maker's NEEPro editing engine (COM interop): the kind of a timeline effect.
namespace NEEPro
{
    public enum TLEffectType
    {
        TLEffectType_Video,
        TLEffectType_FreeRegion_Obsolete,
    }
}
