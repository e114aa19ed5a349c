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
        VideoSceneTag = 11,

        /// <summary>
        /// Location tag of a movie file.
        /// </summary>
        Location = 12,

        /// <summary>
        /// Location tag of an image file.
        /// </summary>
        GeographicalLocation = 13,

        // The names below are the ones other parts use for the same values.

        /// <summary>
        /// Same as <see cref="UserTag"/>: a tag of no media kind (before the upgrade to the
        /// photo and video kinds).
        /// </summary>
        Unspecified = UserTag,

        /// <summary>
        /// Same as <see cref="FolderTag"/>; the upgrade splits it into
        /// <see cref="PhotoTvShow"/> and <see cref="VideoTvShow"/>.
        /// </summary>
        Genre = FolderTag,

        /// <summary>
        /// Same as <see cref="UserAlbumTag"/>.
        /// </summary>
        Tag = UserAlbumTag,

        /// <summary>
        /// Same as <see cref="UserPhotoTag"/> (a general tag of a photo).
        /// </summary>
        Photo = UserPhotoTag,

        /// <summary>
        /// Same as <see cref="UserVideoTag"/> (a general tag of a video).
        /// </summary>
        Video = UserVideoTag,

        /// <summary>
        /// Same as <see cref="PhotoFolderTag"/>.
        /// </summary>
        PhotoTvShow = PhotoFolderTag,

        /// <summary>
        /// Same as <see cref="VideoFolderTag"/>.
        /// </summary>
        VideoTvShow = VideoFolderTag,

        /// <summary>
        /// Same as <see cref="UserPhotoAlbumTag"/>: the album tag given to the photos of an album.
        /// </summary>
        NewVideoKeyWhileImport = UserPhotoAlbumTag,

        /// <summary>
        /// Same as <see cref="UserVideoAlbumTag"/>: the album tag given to the videos of an album.
        /// </summary>
        AlbumKeyWhileImport = UserVideoAlbumTag,

        /// <summary>
        /// Same as <see cref="UserPhotoTag"/>: the tags read from a photo's metadata.
        /// </summary>
        ImageTagPatt = UserPhotoTag,

        /// <summary>
        /// Same as <see cref="UserVideoTag"/>: the tags read from the metadata of a file that is
        /// not a photo (as the library's own metadata sync files them).
        /// </summary>
        AlbumArtFilePatt = UserVideoTag
    }
}
