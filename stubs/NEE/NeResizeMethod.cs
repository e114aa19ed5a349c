// Stand-in for NEE.NeResizeMethod of the maker's editing engine (COM interop): how the resize filter scales.
namespace NEE
{
    public enum NeResizeMethod
    {
        NeResizeMethod_SimpleBilinear,
    }
}
