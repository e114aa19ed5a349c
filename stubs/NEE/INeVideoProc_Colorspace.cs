// Stand-in for NEE.INeVideoProc_Colorspace of the maker's editing engine (COM interop): the colour space the colour-convert filter puts out.
namespace NEE
{
    public enum INeVideoProc_Colorspace
    {
        INeVideoProc_Colorspace_YUY2,
        INeVideoProc_Colorspace_RGB24,
        INeVideoProc_Colorspace_RGB32,
    }
}
