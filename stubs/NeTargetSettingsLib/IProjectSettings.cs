// Stand-in for NeTargetSettingsLib.IProjectSettings of the maker's target-settings engine (COM interop): the settings of a project; it makes the settings of its tasks.
namespace NeTargetSettingsLib
{
    public interface IProjectSettings
    {
        ELLEMEX_PROJECT Project { get; }

        ELLEMEX_TV_FORMAT TvFormat { get; }

        ITaskSettings CreateTask();
    }
}
