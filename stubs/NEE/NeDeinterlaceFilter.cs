// Stand-in for NEE.NeDeinterlaceFilter of the maker's editing engine (a COM filter), which can't be had: the deinterlace filter. It deinterlaces nothing here; it keeps its
// settings and answers S_OK.
namespace NEE
{
    public class NeDeinterlaceFilter : INeDeinterlace
    {
        private bool enabled;
        private NeDeinterlaceMethod method;

        public int SetEnabled(bool enabled)
        {
            this.enabled = enabled;
            return 0;
        }

        public int SetMethod(NeDeinterlaceMethod method)
        {
            this.method = method;
            return 0;
        }
    }
}
