namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Thumbnail State.
    /// The order of the enum fields is important! It's important because of querying all item with thumbnail extraction problem in one DB query. Assumption at the moment: All negative state are bad and all positive states are good or indifferent.
    /// </summary>
    public enum ThumbnailState
    {
        /// <summary>
        /// Extraction failed. Should be easy to extract now.
        /// </summary>
        ExtractionFailed = -1,

        /// <summary>
        /// No thumbnail yet. Ask for thumbnail extraction priority
        /// </summary>
        ExtractAsynchronously = 0,

        /// <summary>
        /// Has thumbnail in old media library
        /// </summary>
        HasThumbnailInOldMediaLib = 1,

        /// <summary>
        /// The file has no thumbnail.
        /// </summary>
        NoThumbnail = 2,

        /// <summary>
        /// Extraction Crashed. Remember only in memory and do not persist. 
        /// </summary>
        ExtractionCrashed = 3,

        /// <summary>
        /// Has thumbnail from NMSmm
        /// </summary>
        HasThumbnailInSmm = 4,

        /// <summary>
        /// SMM thumbnail in storage has been extracted from old media library thumbnail
        /// </summary>
        HasThumbnailInOldSmmStorage = 8,

        /// <summary>
        /// Thumbnail extract based on the priority level 
        /// </summary>
        ExtractAsynchronouslyLevel2 = 9,

        /// <summary>
        /// Thumbnail extract priority level 3 (or thumb worker independent directory priority)
        /// </summary>
        ExtractAsynchronouslyLevel3 = 10,

        /// <summary>
        /// SMM thumbnail extraction failed because cannot find URI.
        /// </summary>
        ExtractionFailedCannotFindUri = 11,

        /// <summary>
        /// The user chose the thumbnail (a video frame); it is not extracted again.
        /// </summary>
        UserSelected = 12,

        /// <summary>
        /// A cloud file's thumbnail, kept locally in encrypted form.
        /// </summary>
        EncryptedLocalThumbnail = 13,

        /// <summary>
        /// A cloud file whose metadata names no thumbnail.
        /// </summary>
        MetadataNotFound = 14,

        // The names the scanner tasks use for the states above.
        None = ExtractAsynchronously,
        Thumbnail_NotStarted = ExtractAsynchronously,
        Unknown = ExtractAsynchronously,
        Default = HasThumbnailInOldMediaLib,
        Updated = HasThumbnailInSmm,
        Valid = HasThumbnailInSmm,
        CoverArtFound = HasThumbnailInSmm,
        Invalid = ExtractionFailed,
        Unsupported = ExtractionFailedCannotFindUri,
        UserValidated = ExtractAsynchronouslyLevel2,
        DefaultThumbnailPrefetched = ExtractAsynchronouslyLevel3,

        // The names the device and view code uses for the states above.
        Failed = ExtractionFailed,
        Succeeded = HasThumbnailInSmm,
        Generated = HasThumbnailInSmm,
        Ok = HasThumbnailInSmm,
        Completed = HasThumbnailInSmm,
        NoMediaItem = NoThumbnail
    }
}
