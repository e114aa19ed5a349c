namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// The audio bitrate of a profile, in bits per second. Default takes the source's bitrate.
    /// </summary>
    public enum AudioBitRate
    {
        Default = 0,
        AudioBitRate128kBits = 128000,
        AudioBitRate256kBits = 256000,
        AudioBitRate320kBits = 320000
    }
}
