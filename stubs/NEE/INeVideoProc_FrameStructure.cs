// Stand-in for NEE.INeVideoProc_FrameStructure of the maker's editing engine (COM interop): the frame structure the colour-convert filter puts out.
namespace NEE
{
    public enum INeVideoProc_FrameStructure
    {
        INeVideoProc_FrameStructure_Progressive,
        INeVideoProc_FrameStructure_Interlaced,
    }
}
