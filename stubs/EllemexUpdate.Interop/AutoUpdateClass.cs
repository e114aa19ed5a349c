// Stand-in for the maker's native update agent (COM class behind IAutoUpdate2), whose update server
// can't be had: a check finds no update; the agent keeps the time of its last check.
namespace EllemexUpdate.Interop
{
    using System;

    public class AutoUpdateClass : IAutoUpdate2
    {
        private UpdateStatus status = UpdateStatus.Idle;
        private ulong lastCheck;

        public void GetState(out uint flags, out uint passed, out uint status)
        {
            flags = 0;
            passed = 0;
            status = (uint)this.status;
        }

        public void TriggerUpdateCheck()
        {
            this.lastCheck = (ulong)DateTime.Now.ToFileTime();
            this.status = UpdateStatus.NoUpdateAvailable;
        }

        public void GetLastCheckForUpdate(out ulong fileTime)
        {
            fileTime = this.lastCheck;
        }
    }
}
