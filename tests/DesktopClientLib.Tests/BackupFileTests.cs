/*
 * Checks the reader of a backup archive's header entry. The tests encode that header by hand in
 * protobuf wire format and zip it beside an empty contacts.xml. Field numbers map to BackupInfo
 * members, and missing fields keep defaults. An unexpected field, a truncated header or a file
 * that is not a zip yields no backup.
 */
using System.IO;
using System.IO.Compression;
using System.Text;
using DesktopClientLib.BackupTools;
using Xunit;

namespace DesktopClientLib.Tests
{
    public class BackupFileTests
    {
        /// <summary>
        /// Writes a varint: seven bits per byte, lowest first, with the top bit set on every byte
        /// but the last; 300 becomes 0xAC then 0x02.
        /// </summary>
        private static void Varint(MemoryStream ms, ulong v)
        {
            while (v >= 0x80)
            {
                ms.WriteByte((byte)(v | 0x80));
                v >>= 7;
            }
            ms.WriteByte((byte)v);
        }

        private static void Field(MemoryStream ms, int field, ulong value)
        {
            // The key is the field number shifted left by three, wire type 0 for a varint value.
            Varint(ms, (ulong)(field << 3));
            Varint(ms, value);
        }

        private static void Text(MemoryStream ms, int field, string value)
        {
            byte[] b = Encoding.UTF8.GetBytes(value);
            // Wire type 2: the UTF-8 bytes follow their varint length.
            Varint(ms, (ulong)(field << 3 | 2));
            Varint(ms, (ulong)b.Length);
            ms.Write(b, 0, b.Length);
        }

        private static string Zip(byte[] header)
        {
            // The name ends in the backup extension, and the header goes under
            // BACKUP_HEADER_ENTRY, the entry getBackupInfo reads.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + BackupFile.BACKUP_FILE_EXT);
            using (ZipArchive zip = new ZipArchive(new FileStream(path, FileMode.Create), ZipArchiveMode.Create))
            {
                zip.CreateEntry("contacts.xml").Open().Close();
                using (Stream s = zip.CreateEntry(BackupFile.BACKUP_HEADER_ENTRY).Open())
                    s.Write(header, 0, header.Length);
            }
            return path;
        }

        [Fact]
        public void TheHeaderEntryOfABackupIsDecoded()
        {
            MemoryStream h = new MemoryStream();
            Field(h, 1, 2);
            Field(h, 2, 1500000000000UL);
            Text(h, 3, "Mein Handy");
            Field(h, 4, 28);
            Text(h, 5, "abc123");
            Text(h, 6, "9.0");
            Field(h, 7, 1);
            // A field numbered 0xffff is written too, and the header must still decode.
            Field(h, 0xffff, 1);
            string path = Zip(h.ToArray());

            BackupInfo info = BackupFile.getBackupInfo(path);

            Assert.Equal(2, info.version);
            Assert.Equal(1500000000000L, info.timestamp);
            Assert.Equal("Mein Handy", info.title);
            Assert.Equal(28, info.sdkVersion);
            Assert.Equal("abc123", info.deviceId);
            Assert.Equal("9.0", info.deviceSoftwareVersion);
            Assert.True(info.autobackup);
            Assert.True(BackupFile.isValidBackup(path));
            File.Delete(path);
        }

        [Fact]
        public void OmittedFieldsKeepTheirDefaults()
        {
            MemoryStream h = new MemoryStream();
            Text(h, 3, "t");
            string path = Zip(h.ToArray());

            BackupInfo info = BackupFile.getBackupInfo(path);

            Assert.Equal("t", info.title);
            Assert.Equal(7, info.sdkVersion);
            Assert.Equal(1, info.version);
            File.Delete(path);
        }

        [Fact]
        public void AnUnknownFieldATruncatedHeaderOrANonZipIsNoBackup()
        {
            MemoryStream unknown = new MemoryStream();
            Field(unknown, 1, 1);
            // Field 9 is not accepted, so the whole header is rejected.
            Field(unknown, 9, 1);
            string a = Zip(unknown.ToArray());
            MemoryStream truncated = new MemoryStream();
            // Key 26 declares a 10-byte string, but only one byte follows.
            Varint(truncated, 3 << 3 | 2);
            Varint(truncated, 10);
            truncated.WriteByte((byte)'x');
            string b = Zip(truncated.ToArray());
            string c = Path.GetTempFileName();
            File.WriteAllText(c, "not a zip");

            Assert.Null(BackupFile.getBackupInfo(a));
            Assert.Null(BackupFile.getBackupInfo(b));
            // A file that is no zip at all is checked through isValidBackup rather than decoded.
            Assert.False(BackupFile.isValidBackup(c));
            File.Delete(a);
            File.Delete(b);
            File.Delete(c);
        }
    }
}
