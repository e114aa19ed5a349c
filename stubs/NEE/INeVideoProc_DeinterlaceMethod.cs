// Stand-in for NEE.INeVideoProc_DeinterlaceMethod of the maker's editing engine (COM interop): how the colour-convert filter deinterlaces.
namespace NEE
{
    public enum INeVideoProc_DeinterlaceMethod
    {
        INeVideoProc_DeinterlaceMethod_None,
        INeVideoProc_DeinterlaceMethod_MotionAdaptive,
    }
}
