// Stand-in for NeTargetSettingsLib.VideoResolution of the maker's target-settings engine (COM interop): a video frame size in pixels.
namespace NeTargetSettingsLib
{
    public struct VideoResolution
    {
        public int width;
        public int height;
    }
}
