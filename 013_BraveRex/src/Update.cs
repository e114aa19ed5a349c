/*
 * Declares entry points into the native AutoUpdate.dll: one checks for an update, one reports
 * whether an install is needed through a by-reference force flag, and one installs while reporting
 * progress through a by-reference double.
 */
namespace BraveRex
{
    using System.Runtime.InteropServices;

    public class Update
    {
        [DllImport("AutoUpdate.dll")]
        internal static extern bool AutoUpdate_CheckIfNeedInstall(ref bool isForce);

        [DllImport("AutoUpdate.dll", CharSet = CharSet.Unicode)]
        internal static extern void AutoUpdate_Install(ref double progress);

        [DllImport("AutoUpdate.dll")]
        internal static extern void AutoUpdate_Check();
    }
}
