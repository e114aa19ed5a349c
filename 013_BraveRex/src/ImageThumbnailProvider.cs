using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BraveRex
{
    /// <summary>
    /// Keeps one thumbnail stream per file in the temp folder BraveRex (the folder that
    /// ThumbnailManage deletes on clean-up), named by a hash of the file path. After Dispose nothing
    /// is added or returned.
    /// </summary>
    public class ImageThumbnailProvider : IDisposable
    {
        private readonly object sync = new object();
        private readonly string folder;
        private bool disposed;

        public ImageThumbnailProvider()
        {
            folder = Path.Combine(Path.GetTempPath(), "BraveRex");
        }

        /// <summary>
        /// Stores the stream's content from its start; the stream stays open and is rewound.
        /// </summary>
        public void AddThumbnailStream(string fileID, Stream thumbnailStream)
        {
            if (fileID == null || thumbnailStream == null)
            {
                return;
            }
            lock (sync)
            {
                if (disposed)
                {
                    return;
                }
                Directory.CreateDirectory(folder);
                thumbnailStream.Seek(0, SeekOrigin.Begin);
                using (var file = new FileStream(PathOf(fileID), FileMode.Create, FileAccess.Write))
                {
                    thumbnailStream.CopyTo(file);
                }
                thumbnailStream.Seek(0, SeekOrigin.Begin);
            }
        }

        /// <summary>The stored thumbnail in memory, or null when none is stored.</summary>
        public Stream GetThumbnailStream(string fileID)
        {
            if (fileID == null)
            {
                return null;
            }
            lock (sync)
            {
                string path = PathOf(fileID);
                if (disposed || !File.Exists(path))
                {
                    return null;
                }
                return new MemoryStream(File.ReadAllBytes(path));
            }
        }

        public void Dispose()
        {
            lock (sync)
            {
                disposed = true;
            }
        }

        private string PathOf(string fileID)
        {
            using (var sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(fileID.ToUpperInvariant()));
                return Path.Combine(folder, BitConverter.ToString(hash).Replace("-", "") + ".thumb");
            }
        }
    }
}
