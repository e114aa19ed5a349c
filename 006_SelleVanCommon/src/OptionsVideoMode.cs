namespace SelleVan.Common
{
    /// <summary>
    /// TV system of a title.
    /// </summary>
    public enum OptionsVideoMode
    {
        VideoMode_PAL,
        VideoMode_NTSC
    }
}
