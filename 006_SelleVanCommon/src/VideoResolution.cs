namespace SelleVan.Common
{
    /// <summary>
    /// Shape of the timeline's picture.
    /// </summary>
    public enum VideoResolution
    {
        TV_Widescreen
    }
}
