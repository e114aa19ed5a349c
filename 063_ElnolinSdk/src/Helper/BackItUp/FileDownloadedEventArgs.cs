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

        public FileDownloadedEventArgs(File file, string filePath, IEnumerable<int> albumOrPlaylists, bool isDownloadToTemporary)
        {
            this.File = file;
            FilePath = filePath;
            AlbumOrPlaylists = albumOrPlaylists;
            IsDownloadToTemporary = isDownloadToTemporary;
        }
    }
}
