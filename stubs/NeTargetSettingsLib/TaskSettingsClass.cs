// Stand-in for NeTargetSettingsLib.TaskSettingsClass of the maker's target-settings engine (COM interop): one task's settings.
namespace NeTargetSettingsLib
{
    public class TaskSettingsClass : ITaskSettings
    {
        internal TaskSettingsClass(VideoResolution resolution, int bitrate, AspectRatio aspectRatio, bool freeAspectRatio)
        {
            VideoResolution = resolution;
            VideoBitrate = bitrate;
            AspectRatio = aspectRatio;
            FreeAspectRatio = freeAspectRatio;
        }

        public AspectRatio AspectRatio { get; set; }

        public VideoResolution VideoResolution { get; private set; }

        public int VideoBitrate { get; set; }

        /// <summary>Whether an analysis may choose the aspect ratio (standard-definition projects).</summary>
        internal bool FreeAspectRatio { get; private set; }
    }
}
