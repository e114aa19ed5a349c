// Stand-in for EllemexUpdate.Interop.UpdateStatus of the maker's native update agent (COM interop):
// the agent's state (IAutoUpdate2.GetState). The hub's code names no member; these are the states
// the stand-in agent (AutoUpdateClass) passes through.
namespace EllemexUpdate.Interop
{
    public enum UpdateStatus
    {
        Idle,
        NoUpdateAvailable
    }
}
