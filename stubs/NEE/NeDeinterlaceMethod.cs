// Stand-in for NEE.NeDeinterlaceMethod of the maker's editing engine (COM interop): how the deinterlace filter works.
namespace NEE
{
    public enum NeDeinterlaceMethod
    {
        NeDeinterlaceMethod_Interpolate,
    }
}
