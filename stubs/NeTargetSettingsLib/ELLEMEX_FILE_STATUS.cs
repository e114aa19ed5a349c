// Stand-in for NeTargetSettingsLib.ELLEMEX_FILE_STATUS of the maker's target-settings engine (COM interop): what the analysis found for one file.
namespace NeTargetSettingsLib
{
    public enum ELLEMEX_FILE_STATUS
    {
        cStatusInvalidFile,
        ELLEMEX_FST_OK,
        ELLEMEX_FST_UNSUPPORTED,
    }
}
