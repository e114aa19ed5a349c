namespace SelleVan.Common
{
    /// <summary>
    /// Output frame rate of a title.
    /// </summary>
    public enum OptionsFrameRate
    {
        FrameRate_23_976,
        FrameRate_24,
        FrameRate_25,
        FrameRate_29_97,
        FrameRate_50,
        FrameRate_59_94
    }
}
