namespace SelleVan.Common
{
    /// <summary>
    /// State of a player.
    /// </summary>
    public enum PlaybackState
    {
        Closed,
        Stopped,
        Paused,
        Running,
        Playing = Running,
    }
}
