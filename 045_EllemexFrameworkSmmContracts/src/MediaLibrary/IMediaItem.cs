using System;
using System.ComponentModel;

namespace Ellemex.Framework.SmmContracts.MediaLibrary
{
    /// <summary>
    /// The data of a media item in the library. Only the error state, the hidden and marked flags
    /// and the rotation can be changed through it; SourceUpdating and SourceUpdated bracket a change
    /// of the item's source file.
    /// </summary>
    public interface IMediaItem : IMediaItemBase, INotifyPropertyChanged
    {
        string Album { get; }

        /// <summary>
        /// The item's id in the shared metadata and thumbnail stores.
        /// </summary>
        MediaObjectId ObjectId { get; }
        string AlbumArtist { get; }
        string Artist { get; }
        float AspectRatio { get; }
        string City { get; }
        string Comment { get; }
        string Copyright { get; }
        string Country { get; }
        string CountryCode { get; }
        string Creator { get; }
        int DiskNumber { get; }
        string DisplayName { get; }
        TimeSpan Duration { get; }
        ErrorState ErrorState { get; }
        string EventName { get; }
        string Extension { get; }
        DateTime FileCreationTime { get; }
        DateTime FileModificationTime { get; }
        string FileName { get; }
        long FileSize { get; }
        string Genre { get; }
        int Height { get; }
        bool IsDeleted { get; }
        bool IsFileOffline { get; }
        bool IsFileRemoved { get; }
        bool IsHidden { get; }
        bool IsInLibrary { get; }
        bool IsMarked { get; }
        DateTime ItemCreationTime { get; }
        DateTime ItemImportTime { get; }
        double Latitude { get; }
        double Longitude { get; }
        string MimeType { get; }
        int PostProcessingRotation { get; }
        int ProductionYear { get; }
        int Rating { get; }
        string Title { get; }
        int TrackNumber { get; }
        int Width { get; }

        void SetErrorState(ErrorState value);
        void SetIsHidden(bool value);
        void SetIsMarked(bool value);
        void SetPostProcessingRotation(int value);

        void SourceUpdating();
        void SourceUpdated(SourceUpdatedOptions options);
    }
}
