namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// The audio sampling rate of a profile, in Hz. Default takes the source's rate.
    /// </summary>
    public enum AudioSamplingRate
    {
        Default = 0,
        Rate32000 = 32000,
        Rate44100 = 44100,
        Rate48000 = 48000
    }
}
