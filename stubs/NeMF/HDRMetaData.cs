// Stand-in for NeMF.HDRMetaData of the maker's NeMF playback engine (COM interop): the HDR mastering
// metadata handed to the player with a video. The programs only pass it on, so it carries no fields here.
namespace NeMF
{
    public struct HDRMetaData
    {
    }
}
