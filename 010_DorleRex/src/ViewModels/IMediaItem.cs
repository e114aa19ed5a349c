/*
 * Read-only contracts that describe a media file in layers: its kind and location at the base,
 * then file, tag, location and display metadata, then a UI layer that adds thumbnails. Only the
 * error state, the hidden and marked flags and the post-processing rotation can change. Each of
 * those goes through a Set method instead of a property setter, so a binding sees every property
 * as read-only.
 */
using System;
using System.Windows.Media;

namespace DorleRex.ViewModels
{
    public interface IMediaItemBase
    {
        MediaKind MediaKind { get; }        
        Uri Uri { get; }
    }

    public interface IMediaItem : IMediaItemBase
    {
        string Album { get; }
        string AlbumArtist { get; }
        string Artist { get; }
        float AspectRatio { get; }
        int DiskNumber { get; }
        string DisplayName { get; }
        TimeSpan Duration { get; }
        /// <summary>
        /// Typed as ErrorState, so an item with no error reports NoError, the zero value.
        /// </summary>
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
    }

    /// <summary>
    /// Unspecified is the zero default; Video is 1.
    /// </summary>
    public enum MediaKind
    {
        Unspecified,
        Video,
        Videodisc,
        Music,
        Photo
    }

    public interface IUIMediaItem : IMediaItem, IMediaItemBase
    {
        ImageSource Thumbnail { get; }
        ImageSource DefaultThumbnail { get; }
        /// <summary>
        /// Nullable, so null is a third possible answer besides true and false.
        /// </summary>
        bool? IsProtectedContent { get; }
    }
}
