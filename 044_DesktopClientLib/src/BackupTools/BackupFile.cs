/*
 * Reads a backup archive's metadata by opening the file as a ZIP, finding the header entry and
 * decoding it as Protocol Buffers tagged fields into a BackupInfo. isValidBackup only checks
 * whether getBackupInfo produced a header. getBackupInfo extracts the entry into memory and passes
 * it to createFromStream. A missing header, a failed extraction, an unknown field number or any
 * exception all give null rather than an error.
 */
using System;
using System.IO;
using System.IO.Compression;

using Google.ProtocolBuffers;

namespace DesktopClientLib.BackupTools
{
    public class BackupFile
    {
        public const string BACKUP_DIRECTORY = "EllemexBackItUp";
        public const string BACKUP_FILE_EXT = ".bin";

        /// <summary>
        /// Name of the ZIP entry getBackupInfo looks for; string.Equals makes the match exact and
        /// case-sensitive.
        /// </summary>
        public const string BACKUP_HEADER_ENTRY = "_header";
        public const int BACKUP_HEADER_VERSION = 1;

        // Field IDs for the header
        private const int FIELD_EOF = 0xffff;
        private const int FIELD_VERSION = 1;
        private const int FIELD_TIMESTAMP = 2;
        private const int FIELD_TITLE = 3;
        private const int FIELD_SDK_VERSION = 4;
        private const int FIELD_DEVICE_ID = 5;
        private const int FIELD_DEVICE_SOFTWARE_VERSION = 6;
        private const int FIELD_AUTOBACKUP = 7;

        public static bool isValidBackup(string file)
        {
            return getBackupInfo(file) != null;
        }

        /// <summary>
        /// Scans the central directory and decodes the first entry named _header that extracts
        /// successfully; if extraction fails, that entry is skipped and the scan goes on. Any
        /// exception, including one from a file that is not a ZIP, gives null.
        /// </summary>
        public static BackupInfo getBackupInfo(string file)
        {
            try
            {
                ZipStorer zipin = ZipStorer.Open(file, FileAccess.Read);
                try
                {
                    foreach (ZipStorer.ZipFileEntry e in zipin.ReadCentralDir())
                    {
                        if (e.FilenameInZip.Equals(BACKUP_HEADER_ENTRY))
                        {
                            MemoryStream ms = new MemoryStream();
                            bool decompress_ret = zipin.ExtractFile(e, ms);

                            // Writing the extracted bytes leaves the position at the end, so
                            // without rewinding the decoder would see an empty stream.
                            ms.Seek(0, SeekOrigin.Begin);
                            if (decompress_ret)
                            {
                                return createFromStream(ms, file);
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on every path, including the early return of a decoded header.
                    zipin.Close();
                }
            }
            catch (InvalidDataException)
            {
            }
            catch
            {
                // swallow all exceptions here since we don't want the application to crash due to
                // an invalid user input
            }
            // Reached when no entry is named _header, none extracted, or an exception was
            // swallowed.
            return null;
        }

        /**
         * Create a BackupInfo object based on provided input stream.
         * The header content is encoded with Google Protocol Buffers
         * @param stream - ZIP entry stream corresponding to the header
         * @return a BackupInfo object with all header fields listed above filled.
         */
        private static BackupInfo createFromStream(Stream stream, string file)
        {
            CodedInputStream inputStream = CodedInputStream.CreateInstance(stream);
            // Fields the header leaves out keep the constructor defaults, such as version 1 and
            // sdkVersion 7, and title stays null.
            BackupInfo backupInfo = new BackupInfo(null);

            int field;
            do
            {
                // Only the field number is taken from the tag; the switch then picks how the value
                // is read.
                field = WireFormat.GetTagFieldNumber(inputStream.ReadTag());
                switch (field)
                {
                    case FIELD_VERSION:
                        backupInfo.version = inputStream.ReadInt32();
                        break;

                    case FIELD_TIMESTAMP:
                        backupInfo.timestamp = inputStream.ReadInt64();
                        break;

                    case FIELD_TITLE:
                        backupInfo.title = inputStream.ReadString();
                        break;

                    case FIELD_SDK_VERSION:
                        backupInfo.sdkVersion = inputStream.ReadInt32();
                        break;

                    case FIELD_DEVICE_ID:
                        backupInfo.deviceId = inputStream.ReadString();
                        break;

                    case FIELD_DEVICE_SOFTWARE_VERSION:
                        backupInfo.deviceSoftwareVersion = inputStream.ReadString();
                        break;

                    case FIELD_AUTOBACKUP:
                        backupInfo.autobackup = inputStream.ReadBool();
                        break;

                    // The end marker carries a bool value, which is read and discarded; the loop
                    // condition then stops on this field.
                    case FIELD_EOF:
                        inputStream.ReadBool();
                        break;

                    // Any other field number rejects the whole header, so getBackupInfo reports
                    // null.
                    default:
                        return null;
                }
            } while (!inputStream.IsAtEnd && field != FIELD_EOF);
            // Example: tags for fields 1, 3 and 0xffff set version and title and stop, and a
            // stream that simply ends after field 7 also returns the filled object.
            return backupInfo;
        }
    }
}
