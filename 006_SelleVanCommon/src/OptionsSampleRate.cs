namespace SelleVan.Common
{
    /// <summary>
    /// Output audio sample rate of a title.
    /// </summary>
    public enum OptionsSampleRate
    {
        SampleRate_Unknown,
        SampleRate_32,
        SampleRate_44,
        SampleRate_48
    }
}
