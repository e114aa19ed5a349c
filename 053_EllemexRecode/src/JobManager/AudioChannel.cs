using System;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// Audio channel layouts; the number of each is its channel count (EncoderFactory compares
    /// source channel counts with it).
    /// </summary>
    public enum AudioChannel
    {
        Undefined = -1,
        Default = 0,
        AudioChannelMono = 1,
        AudioChannelStereo = 2,
        AudioChannels5p1 = 6,
        AudioChannels7p1 = 8
    }
}
