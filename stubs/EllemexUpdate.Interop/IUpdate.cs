// Stand-in for EllemexUpdate.Interop.IUpdate of the maker's native update agent (COM interop): one
// update offered by the update server.
namespace EllemexUpdate.Interop
{
    public interface IUpdate
    {
        void GetUpdateInfo(out uint appId, ref string productCode, ref string upgradeCode, ref uint versionUpper, ref uint versionLower, ref uint flags, ref ulong size, ref uint market);

        /// <summary>
        /// selected is 1 when the user selected the update.
        /// </summary>
        void IsSelected(out uint selected);
    }
}
