// Stand-in for EllemexUpdate.Interop.IAutoUpdate2 of the maker's native update agent (COM interop):
// the agent's state and its update check.
namespace EllemexUpdate.Interop
{
    public interface IAutoUpdate2
    {
        /// <summary>
        /// status is an UpdateStatus value.
        /// </summary>
        void GetState(out uint flags, out uint passed, out uint status);

        void TriggerUpdateCheck();

        /// <summary>
        /// The time of the last check as a Windows FILETIME (0 when none was made).
        /// </summary>
        void GetLastCheckForUpdate(out ulong fileTime);
    }
}
