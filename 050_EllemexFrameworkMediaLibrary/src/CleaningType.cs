namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The medialibrary cleaning type.
    /// </summary>
    public enum CleaningType
    {
        /// <summary>
        /// New media library update with version compatibility
        /// </summary>
        None = 0,

        /// <summary>
        /// Orphan Files (only if version &lt; 6.8.200) / same problem but cleaning supports only for orphan files (only if version >1.0.3)
        /// </summary>
        OrphanFiles = 1,
    }
}
