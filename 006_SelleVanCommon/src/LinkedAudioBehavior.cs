namespace SelleVan.Common
{
    /// <summary>
    /// What happens to the linked audio when its video is deleted.
    /// </summary>
    public enum LinkedAudioBehavior
    {
        UnlinkAndDelete,
        Remove,
        Mute
    }
}
