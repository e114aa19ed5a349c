// Stand-in for MFEditing.VideoRateControlMode of the maker's editing engine (COM interop): how the encoder
// spends bits (high-quality VBR; low-delay VBR).
namespace MFEditing
{
    public enum VideoRateControlMode
    {
        TL_VIDEO_RC_HIGH,
        eVideoRateControlMode_LowDelayVBR,
    }
}
