// Stand-in for the BurnAPI COM library: the phase of a running burn.

namespace BurnAPILib
{
    public enum BurnAPILib_BurnPhase
    {
        BURNAPILIB_PHASE_BURNING,
        BURNAPILIB_PHASE_FINISHED
    }
}
