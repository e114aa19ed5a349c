// Stand-in for NEE.INeVideoProc_Config of the maker's editing engine (COM interop): the colour-convert filter's settings.
namespace NEE
{
    public struct INeVideoProc_Config
    {
        public INeVideoProc_Colorspace colorspace;
        public INeVideoProc_FrameStructure framestructure;
        public INeVideoProc_DeinterlaceMethod deinterlacemethod;
        public int width;
        public int height;
        public int par_w;
        public int par_h;
    }
}
