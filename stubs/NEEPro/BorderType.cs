// Stand-in for NEEPro.BorderType of the maker's editing engine (COM interop): the border shape of a region of interest.
namespace NEEPro
{
    public enum BorderType
    {
        Borderless,
        BORDER_TYPE_RECT,
        BORDER_TYPE_ELLIPSE,
    }
}
