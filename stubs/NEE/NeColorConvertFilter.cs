// Stand-in for NEE.NeColorConvertFilter of the maker's editing engine (a COM filter), which can't be had: the older colour-convert filter. It converts nothing here.
namespace NEE
{
    public class NeColorConvertFilter
    {
    }
}
