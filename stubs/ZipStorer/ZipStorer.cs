// Stand-in for ZipStorer: opens a ZIP file, lists its central directory and extracts an entry to a
// stream, through System.IO.Compression.ZipArchive.
using System.Collections.Generic;

namespace System.IO.Compression
{
    public class ZipStorer : IDisposable
    {
        private readonly ZipArchive archive;

        public struct ZipFileEntry
        {
            public string FilenameInZip;
            public long FileSize;
            public long CompressedSize;
            public DateTime ModifyTime;

            public override string ToString()
            {
                return FilenameInZip;
            }
        }

        private ZipStorer(ZipArchive archive)
        {
            this.archive = archive;
        }

        /// Opens an existing ZIP file; a file that is not a ZIP throws InvalidDataException.
        public static ZipStorer Open(string filename, FileAccess access)
        {
            Stream stream = new FileStream(filename, FileMode.Open, access == FileAccess.Read ? FileAccess.Read : FileAccess.ReadWrite);
            try
            {
                return new ZipStorer(new ZipArchive(stream, access == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update, false));
            }
            catch
            {
                stream.Close();
                throw;
            }
        }

        public List<ZipFileEntry> ReadCentralDir()
        {
            List<ZipFileEntry> result = new List<ZipFileEntry>();
            foreach (ZipArchiveEntry e in archive.Entries)
            {
                ZipFileEntry entry = new ZipFileEntry();
                entry.FilenameInZip = e.FullName;
                entry.FileSize = e.Length;
                entry.CompressedSize = e.CompressedLength;
                entry.ModifyTime = e.LastWriteTime.LocalDateTime;
                result.Add(entry);
            }
            return result;
        }

        /// Copies the entry's data to the stream; false when the archive holds no such entry.
        public bool ExtractFile(ZipFileEntry zfe, Stream stream)
        {
            ZipArchiveEntry e = archive.GetEntry(zfe.FilenameInZip);
            if (e == null)
                return false;
            using (Stream input = e.Open())
            {
                input.CopyTo(stream);
            }
            return true;
        }

        public void Close()
        {
            archive.Dispose();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
