// Stand-in for NEE.tagSIZE of the maker's editing engine (COM interop): SIZE as the engine's type library exports it.
namespace NEE
{
    public struct tagSIZE
    {
        public int cx;
        public int cy;
    }
}
