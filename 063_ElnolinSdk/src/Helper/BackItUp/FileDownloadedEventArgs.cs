using System;
using System.Collections.Generic;
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Sdk.Helper.BackItUp
{
    /// <summary>
    /// Carries one download result. Succeeded, RemainedCount, LocalFile and IsOverwrite can be set
    /// after construction; the rest are fixed by the constructor.
    /// </summary>
    public class FileDownloadedEventArgs : EventArgs
    {
        public bool IsDownloadToTemporary { get; private set; }

        public bool Succeeded { get; set; }

        public int RemainedCount { get; set; }

        public File File { get; private set; }

        public string FilePath { get; private set; }

        public IEnumerable<int> AlbumOrPlaylists { get; private set; }

        public Ellemex.Framework.MediaLibrary.File LocalFile { get; set; }

        public bool IsOverwrite { get; set; }

        /// <summary>
        /// The downloaded local file with its read metadata, as the library's scanner describes a file to add
        /// (null until a listener that reads the file sets it).
        /// </summary>
        public Ellemex.FileScannerLib.FileUpdateInfo FileUpdateInfo { get; set; }

        /// <summary>
        /// The library drive that holds the downloaded file (set with FileUpdateInfo).
        /// </summary>
        public Ellemex.Framework.MediaLibrary.Drive Drive { get; set; }

        /// <summary>
        /// The online storage's id of the downloaded file.
        /// </summary>
        public string FileId
        {
            get { return this.File == null ? null : this.File.Id; }
        }

        public FileDownloadedEventArgs(File file, string filePath, IEnumerable<int> albumOrPlaylists, bool isDownloadToTemporary)
        {
            this.File = file;
            FilePath = filePath;
            AlbumOrPlaylists = albumOrPlaylists;
            IsDownloadToTemporary = isDownloadToTemporary;
        }
    }
}
