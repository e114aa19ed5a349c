// Stand-in for NEE.NBR_STATE of the maker's editing engine (COM interop): the state of background rendering.
namespace NEE
{
    public enum NBR_STATE
    {
        NBR_IDLE,
        NBR_RENDERING,
    }
}
