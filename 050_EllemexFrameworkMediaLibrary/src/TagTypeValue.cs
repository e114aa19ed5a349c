namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Tag type values.
    /// </summary>
    public enum TagTypeValue
    {
        /// <summary>
        /// User tag.
        /// </summary>
        UserTag = 0,

        /// <summary>
        /// Folder tag.
        /// </summary>
        FolderTag = 1,

        /// <summary>
        /// User album tag.
        /// </summary>
        UserAlbumTag = 2,

        /// <summary>
        /// Metadata tag.
        /// </summary>
        MetadataTag = 3,

        /// <summary>
        /// User photo album tag.
        /// </summary>
        UserPhotoAlbumTag = 4,

        /// <summary>
        /// User video album tag.
        /// </summary>
        UserVideoAlbumTag = 5,

        /// <summary>
        /// User photo tag.
        /// </summary>
        UserPhotoTag = 6,

        /// <summary>
        /// User video tag.
        /// </summary>
        UserVideoTag = 7,

        /// <summary>
        /// Photo folder tag.
        /// </summary>
        PhotoFolderTag = 8,

        /// <summary>
        /// Video folder tag.
        /// </summary>
        VideoFolderTag = 9,

        /// <summary>
        /// Photo scene tag.
        /// </summary>
        PhotoSceneTag = 10,

        /// <summary>
        /// Video scene tag.
        /// </summary>
        VideoSceneTag = 11
    }
}
