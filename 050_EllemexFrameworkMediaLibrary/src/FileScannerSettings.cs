using System;
using System.Linq;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Limits of the file scanner: files below the small sizes are left out of the library; the
    /// Windows libraries are scanned when IncludeWindowsLibrary is set.
    /// </summary>
    public class FileScannerSettings
    {
        public FileScannerSettings(int smallImageSize, int smallMusicSize, int smallVideoSize, bool includeWindowsLibrary)
        {
            SmallImageSize = smallImageSize;
            SmallMusicSize = smallMusicSize;
            SmallVideoSize = smallVideoSize;
            IncludeWindowsLibrary = includeWindowsLibrary;
        }

        public int SmallImageSize { get; private set; }

        /// <summary>
        /// The files of the library that the settings leave out: images, music and videos smaller
        /// than their thresholds (in KB).
        /// </summary>
        public IQueryable<File> GetExcludedFiles(MediaLibrary mediaLibrary)
        {
            if (mediaLibrary == null) throw new ArgumentNullException("mediaLibrary");
            long image = SmallImageSize * 1024L, music = SmallMusicSize * 1024L, video = SmallVideoSize * 1024L;
            string imageKind = MediaLibrary.MediaKindPictureString, musicKind = MediaLibrary.MediaKindMusicString, videoKind = MediaLibrary.MediaKindVideoString;
            return mediaLibrary.Entities.File.Where(file =>
                (file.MediaKindString == imageKind && file.FileSize < image) ||
                (file.MediaKindString == musicKind && file.FileSize < music) ||
                (file.MediaKindString == videoKind && file.FileSize < video));
        }

        /// <summary>
        /// Whether a file of this size (bytes) and kind ("picture"/"Image", "music"/"Audio",
        /// "video"/"Video") is below its kind's threshold, so the library leaves it out.
        /// </summary>
        public bool IsTooSmall(long size, string mediaKind)
        {
            int threshold;
            if (string.Equals(mediaKind, "picture", StringComparison.OrdinalIgnoreCase) || string.Equals(mediaKind, MediaLibrary.MediaKindPictureString, StringComparison.OrdinalIgnoreCase))
            {
                threshold = SmallImageSize;
            }
            else if (string.Equals(mediaKind, "music", StringComparison.OrdinalIgnoreCase) || string.Equals(mediaKind, MediaLibrary.MediaKindMusicString, StringComparison.OrdinalIgnoreCase))
            {
                threshold = SmallMusicSize;
            }
            else if (string.Equals(mediaKind, MediaLibrary.MediaKindVideoString, StringComparison.OrdinalIgnoreCase))
            {
                threshold = SmallVideoSize;
            }
            else
            {
                return false;
            }
            return size < threshold * 1024L;
        }

        /// <summary>
        /// Whether a media item's file is below its kind's threshold (images, music and videos;
        /// items of other kinds never are).
        /// </summary>
        public bool IsTooSmall(Ellemex.Framework.SmmContracts.MediaLibrary.IMediaItem item)
        {
            if (item == null) throw new ArgumentNullException("item");
            switch (item.MediaKind)
            {
                case Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Image: return IsTooSmall(item.FileSize, MediaLibrary.MediaKindPictureString);
                case Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Audio: return IsTooSmall(item.FileSize, MediaLibrary.MediaKindMusicString);
                case Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Video: return IsTooSmall(item.FileSize, MediaLibrary.MediaKindVideoString);
                default: return false;
            }
        }

        public int SmallMusicSize { get; private set; }

        public int SmallVideoSize { get; private set; }

        public bool IncludeWindowsLibrary { get; private set; }
    }
}
