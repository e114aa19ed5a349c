namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The source of an item's creation time. Used when comparing two items is necessary to decide which was
    /// shot later (e.g. when sorting items).
    /// </summary>
    public enum ItemCreateTimeSource
    {
        /// <summary>
        /// Performs a "raw" comparison of the items' CreateTime
        /// </summary>
        None = 0,

        /// <summary>
        /// Photo Exif Date Time Original.
        /// </summary>
        ExifDateTimeOriginal = 1,

        /// <summary>
        /// Photo Exif Date Time.
        /// </summary>
        ExifDateTime = 2,

        /// <summary>
        /// The Create Time in MP4 File Header or picture files.
        /// </summary>
        MP4CreationTime = 3,

        /// <summary>
        /// Create Time.
        /// </summary>
        CreationTime = 4,

        /// <summary>
        /// Modification Time.
        /// </summary>
        ModificationTime = 5
    }
}
