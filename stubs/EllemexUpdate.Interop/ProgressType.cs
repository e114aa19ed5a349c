// Stand-in for EllemexUpdate.Interop.ProgressType of the maker's native update agent (COM interop):
// what a progress report of the agent counts. The hub's code names no member, and the stand-in agent
// finds no update, so it never reports progress.
namespace EllemexUpdate.Interop
{
    public enum ProgressType
    {
    }
}
