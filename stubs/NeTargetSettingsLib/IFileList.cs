// Stand-in for NeTargetSettingsLib.IFileList of the maker's target-settings engine (COM interop): the list of files (names, durations) that an analysis reads; it takes each file's status back.
namespace NeTargetSettingsLib
{
    public interface IFileList
    {
        int FileCount { get; }

        void GetDuration(int index, out long pVal);

        void GetFileName(int index, out string pVal);

        void SetStatus(int index, ELLEMEX_FILE_STATUS status);
    }
}
