namespace SelleVan.Common
{
    /// <summary>
    /// Audio format of a title.
    /// </summary>
    public enum OptionsAudioFormat
    {
        None
    }
}
