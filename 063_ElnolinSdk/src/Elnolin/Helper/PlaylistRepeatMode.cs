namespace Elnolin.Helper
{
    /// <summary>
    /// Enumarates the possible modes for repeating a playlist's content.
    /// </summary>
    public enum PlaylistRepeatMode
    {
        /// <summary>
        /// SingleFile repeats the current item, and All repeats the whole list.
        /// </summary>
        None = 0,
        SingleFile = 1,
        All = 2
    }
}
