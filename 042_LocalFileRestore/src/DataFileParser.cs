/*
 * Turns a backup data file path into a parser and parsed RestoreData, and checks a backup file's
 * header. CreateParser chooses a parser from DataFileParserFactory by the file's lower-cased
 * extension. Parse runs that parser and attaches it to the result. CheckHeadForBackupFile reads
 * the first four bytes to detect tape catalogs. IsInited is a static flag that only GlobalInit and
 * GlobalUnInit change.
 */
using System;
using System.Text;
using System.IO;

using LocalFileRestore.Model;
using BIUCore;
using BIUCore.Error;
using o = Alphaleonis.Win32.Filesystem;

namespace LocalFileRestore
{
    public class DataFileParser
    {
        public static bool IsInited { get; private set; }
        public static void GlobalInit()
        {
            //initialized
            DataFileParser.IsInited = true;
        }

        public static void GlobalUnInit()
        {
            DataFileParser.IsInited = false;
        }

        /// <summary>
        /// Returns null for a null, empty or missing path. It also returns null for any extension
        /// other than .nji, .nbi, .nba and .nda; ".nco" falls through to null too.
        /// </summary>
        public static BaseNbiFileParser CreateParser(String dataFile)
        {
            BaseNbiFileParser parser = null;

            if (String.IsNullOrEmpty(dataFile) || !o.File.Exists(dataFile))
            {
                return null;
            }

            // tempDir is always the data file's own folder, even for .nba, whose extracted catalog
            // is written elsewhere.
            String tempDir = o.Path.GetDirectoryName(dataFile);
            DataFileParserFactory factory = new DataFileParserFactory();
            // Lower-casing makes the match case-insensitive, so "Set1.NBI" yields ".nbi" and takes
            // the first case.
            String type = o.Path.GetExtension(dataFile).ToLower();

            switch (type)
            {
                case ".nji":
                case ".nbi":
                    parser = factory.GetDataFileParser(dataFile, tempDir, false);
                    break;
                case ".nba":
                    // For .nba, the embedded .nbi is first extracted into FolderDefine.TempFolder,
                    // and the parser is built on that extracted file, not on the .nba.
                    String dir = Utilities.Common.FolderDefine.TempFolder;
                    String nbifile = BIUCore.Migration.ZenraRioInstance.Instance.ExtractNbiFromNba(dataFile, dir);
                    parser = factory.GetDataFileParser(nbifile, tempDir, true);
                    break;
                case ".nda":
                    parser = factory.GetDataFileParser(dataFile, tempDir, true);
                    break;
                case ".nco":
                    //not support now
                    break;
                default:
                    break;
            }

            return parser;
        }

        /// <summary>
        /// Return null for parse failed.
        /// </summary>
        public static RestoreData Parse(String dataFile)
        {
            // Returns null both when no parser can be created and when the parser's Parse returns
            // null. On success the parser is stored in the data's Parser property.
            RestoreData data = null;
            BaseNbiFileParser parser = CreateParser(dataFile);

            if (parser != null)
            {
                data = parser.Parse();
                if (data != null)
                {
                    data.Parser = parser;
                }
            }

            return data;
        }
        
        /// <summary>
        /// Returns E_CatalogLoad_BadFormat when the file is missing. Returns
        /// Backup_Tape_CatalogLoad_NotSupport when the first four bytes decode to exactly "TAPE"
        /// (case-sensitive). Otherwise returns E_SUCCESS, including for files shorter than four
        /// bytes and after any exception, which is only logged.
        /// </summary>
        public static ErrorCode CheckHeadForBackupFile(String filePath)
        {
            if (!o.File.Exists(filePath))
            {
                return ErrorCode.E_CatalogLoad_BadFormat;
            }

            ErrorCode error = ErrorCode.E_SUCCESS;
            FileStream fileStream = null;
            BinaryReader reader = null;

            try
            {
                fileStream = o.File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                if (fileStream != null)
                {
                    reader = new BinaryReader(fileStream);
                    if (reader != null)
                    {
                        byte[] buf = reader.ReadBytes(4);
                        String buffer = Encoding.Default.GetString(buf);
                        if (string.Compare(buffer, "TAPE", false) == 0)
                        {
                            error = ErrorCode.Backup_Tape_CatalogLoad_NotSupport;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                BackItUp.NLogger.LogHelper.UILogger.Debug("CheckHeadForBackupFile exception", e);
            }
            finally
            {
                // Closing in finally releases the file handle on every path, including after an
                // exception.
                if (reader != null)
                {
                    reader.Close();
                }

                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }

            return error;
        }
    }
}
