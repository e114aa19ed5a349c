/*
 * Describes one video encoding profile: support and hardware-encode flags, current size, hard and
 * soft limits for width, height and resolution step, hard and soft frame rates as
 * numerator/denominator pairs, and default and maximum bitrates.
 */
namespace DorleRex.Playback
{
    public class VideoProfileInfo
    {
        public bool IsSupported { get; set; }

        public bool IsHWEncode { get; set; }

        public uint Width { get; set; }

        public uint Height { get; set; }

        public uint HardMaxWidth { get; set; }

        public uint HardMaxHeight { get; set; }

        public uint HardMinWidth { get; set; }

        public uint HardMinHeight { get; set; }

        public uint HardResolutionStep { get; set; }

        public uint SoftMaxWidth { get; set; }

        public uint SoftMaxHeight { get; set; }

        public uint SoftMinWidth { get; set; }

        public uint SoftMinHeight { get; set; }

        public uint SoftResolutionStep { get; set; }

        public uint HardFrameRate_numerator { get; set; }

        public uint HardFrameRate_denomerator { get; set; }

        public uint SoftFrameRate_numerator { get; set; }

        public uint SoftFrameRate_denomerator { get; set; }

        public uint Defaultbitrate { get; set; }

        public uint Maxbitrate { get; set; }

        /// <summary>
        /// Defaults to supported, with both frame rates at 30/1, which is 30 frames per second; all
        /// sizes, steps and bitrates stay 0 until assigned.
        /// </summary>
        public VideoProfileInfo()
        {
            IsSupported = true;
            HardFrameRate_numerator = 30u;
            HardFrameRate_denomerator = 1u;
            SoftFrameRate_numerator = 30u;
            SoftFrameRate_denomerator = 1u;
        }
    }
}
