// Stand-in for MFEditing.VideoProfile of the maker's editing engine (COM interop): the video encoding settings
// that the program hands to the exporter (codec, size, frame rate, pixel aspect, bitrate and rate control).
using System;

namespace MFEditing
{
    public struct VideoProfile
    {
        public Guid codecID;
        public uint width;
        public uint height;
        public uint frameRate_numerator;
        public uint frameRate_denomerator;
        public uint pixelAspectRatio_numerator;
        public uint pixelAspectRatio_denomerator;
        public uint quality;
        public uint averageBitrate;
        public uint maxBitrate;
        public InterlaceMode InterlaceMode;
        public VideoRateControlMode rateControlMode;
        public AVCEncoderProfile avc_profile;
    }
}
