// Stand-in for NEE.NeVideoProcFilter of the maker's editing engine (a COM filter), which can't be had: the colour-convert filter. It converts nothing here; it keeps its
// settings and answers S_OK.
namespace NEE
{
    public class NeVideoProcFilter : INeVideoProc
    {
        private INeVideoProc_Config config;

        public int SetConfig(ref INeVideoProc_Config config)
        {
            this.config = config;
            return 0;
        }
    }
}
