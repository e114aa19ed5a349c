using System;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// File state
    /// </summary>
    [Flags]
    public enum FileStates
    {
        /// <summary>
        /// No state defined
        /// </summary>
        None = 0,

        /// <summary>
        /// Face detected already for JPG/TIF. 
        /// </summary>
        FaceDetected = 0x1,

        /// <summary>
        /// File metadata need write back after face label changed.
        /// </summary>
        MetadataNeedWriteBack = 0x2,

        /// <summary>
        /// MetadataWritingBack.
        /// </summary>
        MetadataWritingBack = 0x4,

        /// <summary>
        /// file is in deleting
        /// </summary>
        IsFileDeleting = 0x8,

        /// <summary>
        /// file is deleted
        /// </summary>
        IsFileDeleted = 0x10,

        /// <summary>
        /// folder is deleting
        /// </summary>
        IsFolderDeleting = 0x20,

        /// <summary>
        /// The file which is removed from media library (Language pack update?)
        /// </summary>
        IsRemoved = 0x40,

        /// <summary>
        /// If the photo file has already upgraded GPS info
        /// </summary>
        GPSUpgraded = 0x80,

        /// <summary>
        /// If the photo file has already analyzed by OSM.
        /// </summary>
        PlaceAnalyzed = 0x100,

        /// <summary>
        /// If the file is backup up in the most current version of media library and service.
        /// </summary>
        IsFileBackedUp = 0x200,

        /// <summary>
        /// If the file is analyzed by OSM for identifying as Movie/TVShow.
        /// </summary>
        IsMovieTVShowAnalyzed = 0x400,

        /// <summary>
        /// If the file has a tag that needs parsing.
        /// </summary>
        IsTagNeedParse = 0x800,

        /// <summary>
        /// Write back only GMDS metadata. Rest metadata should keep as it is.
        /// </summary>
        OnlyWriteBackGmds = 0x1000,

        /// <summary>
        /// Has been analyzed for upgrading face2.0 data 
        /// </summary>
        FaceUpgraded = 0x2000,

        /// <summary>
        /// New face detected
        /// </summary>
        NewFaceDetected = 0x4000,

        /// <summary>
        /// If the file is analyzed when IPTC upgrade.
        /// </summary>
        IPTCUpgraded = 0x8000,

        /// <summary>
        /// If the file is analyzed for IPTC based tags by Desktop Media OSM.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "IPTC")]
        IPTCAnalyzed = 0x10000,

        /// <summary>
        /// The OneDrive file is being downloaded.
        /// </summary>
        OneDriveFileDownloading = 0x20000
    }
}
