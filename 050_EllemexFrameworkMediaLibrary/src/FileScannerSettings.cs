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

        public int SmallMusicSize { get; private set; }

        public int SmallVideoSize { get; private set; }

        public bool IncludeWindowsLibrary { get; private set; }
    }
}
