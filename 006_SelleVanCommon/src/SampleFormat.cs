namespace SelleVan.Common
{
    /// <summary>
    /// TV format of the timeline.
    /// </summary>
    public enum SampleFormat
    {
        Unknow,
        PAL,
        NTSC,
        SECAM,
        PAL_NTSC,
        PAL_DV,
        NTSC_DV,
        CUSTOM
    }
}
