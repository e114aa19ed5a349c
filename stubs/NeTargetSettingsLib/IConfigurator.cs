// Stand-in for NeTargetSettingsLib.IConfigurator of the maker's target-settings engine (COM interop): the analysis of a task's files.
namespace NeTargetSettingsLib
{
    public interface IConfigurator
    {
        void Analyze(ITaskSettings settings, IFileList files, IUserCallback userCallback);
    }
}
