// Stand-in for MFEditing.IMFCodecDetect of the maker's editing engine (COM interop): checks whether a video can be decoded.
namespace MFEditing
{
    public interface IMFCodecDetect
    {
        MFEditingErrorCode VideoExtensionCheck(string videoPath);

        bool HardwareDecodeCheck(string videoPath);

        bool SoftwareDecodeCheck(string videoPath);

        bool CheckVideoExtension(VideoExtensions extension);
    }
}
