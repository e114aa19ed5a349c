// Stand-in for ExifLibrary.ExifFile of the ExifLibrary package (not served): reads a JPEG file's
// EXIF block (APP1 "Exif") and the JPEG thumbnail that its second IFD points at.
using System;
using System.IO;

namespace ExifLibrary
{
    public class ExifFile
    {
        private ExifFile(JPEGThumbnail thumbnail)
        {
            Thumbnail = thumbnail;
        }

        /// <summary>The embedded thumbnail, or null when the file has none.</summary>
        public JPEGThumbnail Thumbnail { get; private set; }

        /// <summary>
        /// Reads the file's EXIF data. Throws NotValidJPEGFileException for a file that does not
        /// start with a JPEG start-of-image marker.
        /// </summary>
        public static ExifFile Read(string filename)
        {
            byte[] data = File.ReadAllBytes(filename);
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                throw new NotValidJPEGFileException();
            }

            int pos = 2;
            while (pos + 4 <= data.Length && data[pos] == 0xFF)
            {
                byte marker = data[pos + 1];
                if (marker == 0xDA || marker == 0xD9)
                {
                    break;
                }
                int length = (data[pos + 2] << 8) | data[pos + 3];
                if (length < 2 || pos + 2 + length > data.Length)
                {
                    break;
                }
                if (marker == 0xE1 && length >= 8 && data[pos + 4] == 'E' && data[pos + 5] == 'x' && data[pos + 6] == 'i' && data[pos + 7] == 'f')
                {
                    return new ExifFile(ReadThumbnail(data, pos + 10, pos + 2 + length));
                }
                pos += 2 + length;
            }
            return new ExifFile(null);
        }

        // TIFF block from tiff to end: header, IFD0, then IFD1 with the thumbnail's offset (0x201)
        // and length (0x202).
        private static JPEGThumbnail ReadThumbnail(byte[] data, int tiff, int end)
        {
            if (tiff + 8 > end)
            {
                return null;
            }
            bool little = data[tiff] == 'I' && data[tiff + 1] == 'I';
            Func<int, int> u16 = p => little ? data[p] | (data[p + 1] << 8) : (data[p] << 8) | data[p + 1];
            Func<int, long> u32 = p => little
                ? (long)(uint)(data[p] | (data[p + 1] << 8) | (data[p + 2] << 16) | (data[p + 3] << 24))
                : (long)(uint)((data[p] << 24) | (data[p + 1] << 16) | (data[p + 2] << 8) | data[p + 3]);

            long ifd0 = u32(tiff + 4);
            if (tiff + ifd0 + 2 > end)
            {
                return null;
            }
            int count0 = u16(tiff + (int)ifd0);
            int next = tiff + (int)ifd0 + 2 + count0 * 12;
            if (next + 4 > end)
            {
                return null;
            }
            long ifd1 = u32(next);
            if (ifd1 == 0 || tiff + ifd1 + 2 > end)
            {
                return null;
            }
            int entries = tiff + (int)ifd1;
            int count1 = u16(entries);
            long offset = -1, length = -1;
            for (int i = 0; i < count1; i++)
            {
                int entry = entries + 2 + i * 12;
                if (entry + 12 > end)
                {
                    break;
                }
                int tag = u16(entry);
                long value = u16(entry + 2) == 3 ? u16(entry + 8) : u32(entry + 8);
                if (tag == 0x201)
                {
                    offset = value;
                }
                else if (tag == 0x202)
                {
                    length = value;
                }
            }
            if (offset < 0 || length <= 0 || tiff + offset + length > end)
            {
                return null;
            }
            var bytes = new byte[length];
            Array.Copy(data, tiff + offset, bytes, 0, length);
            return new JPEGThumbnail(bytes);
        }
    }

    /// <summary>A JPEG thumbnail held in memory.</summary>
    public class JPEGThumbnail
    {
        private readonly byte[] bytes;

        public JPEGThumbnail(byte[] bytes)
        {
            this.bytes = bytes;
        }

        /// <summary>A new stream over the thumbnail's bytes, positioned at its start.</summary>
        public MemoryStream GetStream()
        {
            return new MemoryStream(bytes, false);
        }
    }

    public class NotValidJPEGFileException : Exception
    {
        public NotValidJPEGFileException()
            : base("Not a valid JPEG file.")
        {
        }
    }
}
