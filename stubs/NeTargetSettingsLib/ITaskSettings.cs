// Stand-in for NeTargetSettingsLib.ITaskSettings of the maker's target-settings engine (COM interop): the settings of one task (title, menu) of a project.
namespace NeTargetSettingsLib
{
    public interface ITaskSettings
    {
        AspectRatio AspectRatio { get; set; }

        VideoResolution VideoResolution { get; }

        int VideoBitrate { get; set; }
    }
}
