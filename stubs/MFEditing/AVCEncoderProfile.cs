// Stand-in for MFEditing.AVCEncoderProfile of the maker's editing engine (COM interop): the H.264 profile of the
// encoded video (High; the streaming-HD preset of the older engine).
namespace MFEditing
{
    public enum AVCEncoderProfile
    {
        kAVProfile_H264_High,
        AVC_PROFILE_STREAMINGHD,
    }
}
