// Stand-in for MFEditing.MFCodecDetectClass of the maker's editing engine (COM interop): the codec detector. There is no Media Foundation and no GPU here: the system check passes, a file that
// exists is taken as one the software decoder would read, and no hardware decoding is offered.
using System.IO;

namespace MFEditing
{
    public class MFCodecDetectClass : IMFCodecDetect
    {
        public MFEditingErrorCode VideoExtensionCheck(string videoPath)
        {
            if (videoPath == null || File.Exists(videoPath))
                return MFEditingErrorCode.MFEDITING_ERR_SUCCEEDED;
            return MFEditingErrorCode.MFEDITING_LOAD_TARGET_UNKNOWN_FILETYPE;
        }

        public bool HardwareDecodeCheck(string videoPath)
        {
            return false;
        }

        public bool SoftwareDecodeCheck(string videoPath)
        {
            return videoPath != null && File.Exists(videoPath);
        }

        /// <summary>No Windows video extension (HEVC) is installed here.</summary>
        public bool CheckVideoExtension(VideoExtensions extension)
        {
            return false;
        }
    }
}
