// Stand-in for NEE.NBR_MODE of the maker's editing engine (COM interop): when background rendering runs.
namespace NEE
{
    public enum NBR_MODE
    {
        NBR_MODE_NEVER,
        NBR_MODE_IDLE,
        NBR_MODE_ALWAYS,
    }
}
