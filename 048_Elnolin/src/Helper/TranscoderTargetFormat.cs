namespace Elnolin.Helper
{
    /// <summary>
    /// The video formats a slideshow can be published to.
    /// </summary>
    public enum TranscoderTargetFormat
    {
        AVC,
        MPEG2,
        MPEG4,
        WMV,
        AVI,
        MKV,
    }
}
