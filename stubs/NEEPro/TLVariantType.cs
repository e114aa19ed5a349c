// Stand-in for NEEPro.TLVariantType of the maker's NEEPro editing engine (COM interop): the type of a value held in an engine property or keyframe.
namespace NEEPro
{
    public enum TLVariantType
    {
        TL_VTYPE_LONG,
        TL_VTYPE_LONGLONG,
        TL_VTYPE_DOUBLE,
        TL_VTYPE_BOOL,
        TL_VTYPE_COLOR,
        TL_VTYPE_POINT,
        TL_VTYPE_RECT,
    }
}
