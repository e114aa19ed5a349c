/*
 * Mutable field bag of export choices: output type, video encoder, resolution and bitrate, audio
 * encoder and bitrate, and two subtitle flags.
 */
namespace DorleRex.Playback
{
    public class ExportSetting
    {
        public ExportType ExportType;
        public string VideoEncoder;
        public ExportVideoResolution VideoResolution;
        public uint VideoBitrate;
        public string AudioEncoder;
        public uint AudioBitrate;
        public bool IsCreateSubtitle;
        public bool IsBurnInSubtitle;
    }
}
