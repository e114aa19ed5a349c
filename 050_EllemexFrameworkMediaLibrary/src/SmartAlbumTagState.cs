namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Smart album tag state
    /// </summary>
    public enum SmartAlbumTagState
    {
        /// <summary>
        /// Include tag in tag criteria
        /// </summary>
        Included = 0,

        /// <summary>
        /// Exclude tag from criteria list
        /// </summary>
        Excluded = 1
    }
}
