// Stand-in for NeTargetSettingsLib.AspectRatio of the maker's target-settings engine (COM interop): a picture aspect ratio X:Y.
namespace NeTargetSettingsLib
{
    public struct AspectRatio
    {
        public int picAspectRatioX;
        public int picAspectRatioY;
    }
}
