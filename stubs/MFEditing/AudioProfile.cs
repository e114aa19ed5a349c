// Stand-in for MFEditing.AudioProfile of the maker's editing engine (COM interop): one audio encoding profile
// of a codec (channels, sample rate and size, bitrate, block alignment).
using System;

namespace MFEditing
{
    public struct AudioProfile
    {
        public Guid codecID;
        public uint channel;
        public uint samplesPerSec;
        public uint bitsPerSample;
        public uint avgBitrate;
        public uint avgBytesPerSec;
        public uint blockAlignment;
    }
}
