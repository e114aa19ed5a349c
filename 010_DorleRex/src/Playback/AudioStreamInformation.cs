/*
 * Plain data holder for one audio stream: language, codec, channel text, bitrate and an HD flag.
 */
namespace DorleRex.Playback
{
    public class AudioStreamInformation
    {
        public string AudioLanguage { get; set; }
        public bool IsHDAudio { get; set; }
        public string AudioCodec { get; set; }
        public string AudioChannels { get; set; }
        public double AudioBitRate { get; set; }
    }
}
